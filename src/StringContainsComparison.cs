using System.Text.RegularExpressions;

namespace ExplorerFramework
{
	/// <summary>
	/// A comparison predicate that works to evaluate if one string contains another.
	/// </summary>
	public class StringContainsComparison : StatelessComparisonPredicate
	{
		public override bool Evaluate(object x, object y)
		{
			// A null x matches only a null y. A null y matches any non-null x.
			if (x == null && y == null) { return true; }
			if (x == null && y != null) { return false; }
			if (x != null && y == null) { return true; }
			
			string container = x.ToString();
			// Escaped so y is matched as literal text, ignoring case: "a.b" matches "XA.BX" but
			// not "axb".
			string containee = Regex.Escape(y.ToString());
			
			return Regex.IsMatch(container, containee, RegexOptions.IgnoreCase);
		}
		public override string DisplayName
		{
			get { return ExplorerFrameworkResources.Resources["StringContainsComparison"].ToString(); }
		}
	}
}
