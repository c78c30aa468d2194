/*
 * Matches values that are the boolean false, so that bool properties can be filtered.
 */
namespace ExplorerFramework
{
    public class BooleanFalseComparison : StatelessComparisonPredicate
    {
        #region CompareComparison Members

        public override bool Evaluate(object x, object y)
        {
            // The reference value y is ignored. Null and non-bool values give false, so they match
            // neither this comparison nor the true one.
            return x is bool && !(bool)x;
        }

        public override string DisplayName
        {
            get { return ExplorerFrameworkResources.Resources["BooleanFalseComparison"].ToString(); }
        }

        #endregion
    }
}
