using System;

namespace ExplorerFramework
{
	/// <summary>
	/// A comparison predicate that works to evaluate if one string is not equal to
	/// another. This is not a reference equality test.
	/// </summary>
	public class StringIsNotComparison : StatelessComparisonPredicate
	{
		public override bool Evaluate(object x, object y)
		{
			// This is the exact negation of StringIsComparison for every input, including nulls.
			if (x == null && y == null) { return false; }
			if (x == null || y == null) { return true; }
			
			return !string.Equals(x.ToString(), y.ToString(), StringComparison.CurrentCultureIgnoreCase);
		}
		public override string DisplayName
		{
			get { return ExplorerFrameworkResources.Resources["StringIsNotComparison"].ToString(); }
		}
	}
}
