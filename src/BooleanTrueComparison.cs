/*
 * Comparison that is true only when the node value is the boolean true; the reference value is
 * ignored.
 */
namespace ExplorerFramework
{
	public class BooleanTrueComparison : StatelessComparisonPredicate
	{

		public override bool Evaluate(object x, object y)
		{
			return (x is bool) && (((bool)x) == true);
		}

		public override string DisplayName
		{
			get
			{
				return ExplorerFrameworkResources.Resources["BooleanTrueComparison"].ToString();
			}
		}
	}
}
