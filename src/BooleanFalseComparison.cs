/*
 * Comparison that is true only when the node value is the boolean false; the reference value is
 * ignored.
 */
namespace ExplorerFramework
{
	public class BooleanFalseComparison : StatelessComparisonPredicate
	{

		public override bool Evaluate(object x, object y)
		{
			return (x is bool) && (((bool)x) == false);
		}

		public override string DisplayName
		{
			get
			{
				return ExplorerFrameworkResources.Resources["BooleanFalseComparison"].ToString();
			}
		}
	}
}
