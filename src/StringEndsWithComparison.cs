using System;

namespace ExplorerFramework
{
	/// <summary>
	/// A comparison predicate that works to evaluate if one string ends with another.
	/// </summary>
	public class StringEndsWithComparison : StatelessComparisonPredicate
	{
		public override bool Evaluate(object x, object y)
		{
			// A null y matches everything, even a null x. Otherwise a null x never matches. Case
			// is ignored under the current culture.
			if (y == null) { return true; }
			if (x == null) { return false; }
			
			string front = x.ToString();
			string back = y.ToString();
			
			return front.EndsWith(back, StringComparison.CurrentCultureIgnoreCase);
		}
		public override string DisplayName
		{
			get { return ExplorerFrameworkResources.Resources["StringEndsWithComparison"].ToString(); }
		}
	}
}
