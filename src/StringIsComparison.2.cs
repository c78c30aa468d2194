using System;

namespace ExplorerFramework
{
	/// <summary>
	/// A comparison predicate that works to evaluate if one string is equal to
	/// another. This is not a reference equality test.
	/// </summary>
	public class StringIsComparison : StatelessComparisonPredicate
	{
		public override bool Evaluate(object x, object y)
		{
			// Two nulls are equal and one null never is. Values compare by ToString text, so 5 and
			// "5" are equal.
			if (x == null && y == null) { return true; }
			if (x == null || y == null) { return false; }
			
			return string.Equals(x.ToString(), y.ToString(), StringComparison.CurrentCultureIgnoreCase);
		}
		public override string DisplayName
		{
			get { return ExplorerFrameworkResources.Resources["StringIsComparison"].ToString(); }
		}
	}
}
