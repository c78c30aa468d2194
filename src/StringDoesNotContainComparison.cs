using System.Text.RegularExpressions;

namespace ExplorerFramework
{
	/// <summary>
	/// A comparison predicate that works to evaluate if one string does
	/// not contain another string.
	/// </summary>
	public class StringDoesNotContainComparison : StatelessComparisonPredicate
	{
		public override bool Evaluate(object x, object y)
		{
			// Two nulls give false and exactly one null gives true. A non-null x with a null y is
			// also true here.
			if (x == null && y == null) { return false; }
			if (x == null || y == null) { return true; }

			string container = x.ToString();
			string containee = Regex.Escape(y.ToString());

			return !Regex.IsMatch(container, containee, RegexOptions.IgnoreCase);
		}
		public override string DisplayName
		{
			get
			{
				return ExplorerFrameworkResources.Resources["StringDoesNotContainComparison"].ToString();
			}
		}
	}
}
