/*
 * Matches values that are the boolean true, so that bool properties can be filtered.
 */
namespace ExplorerFramework
{
    public class BooleanTrueComparison : StatelessComparisonPredicate
    {
        #region ComparisonPredicate Members

        public override bool Evaluate(object x, object y)
        {
            // The reference value y is ignored. Null and non-bool values give false.
            return x is bool && (bool)x;
        }

        public override string DisplayName
        {
            get { return ExplorerFrameworkResources.Resources["BooleanTrueComparison"].ToString(); }
        }

        #endregion
    }
}
