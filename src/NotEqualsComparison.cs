/*
 * Matches values that differ by object.Equals, with exactly one null counting as different.
 */
namespace ExplorerFramework
{
    public class NotEqualsComparison : StatelessComparisonPredicate
    {
        #region StatelessComparisonPredicate Members

        public override bool Evaluate(object x, object y)
        {
            // Two nulls are equal, so the result is false.
            if (x == null && y == null)
                return false;
            if (x == null || y == null)
                return true;
            // Uses x's Equals, so boxed int 1 and long 1 count as different.
            return !x.Equals(y);
        }

        public override string DisplayName
        {
            get
            {
                return ExplorerFrameworkResources.Resources["NotEqualsComparison"].ToString();
            }
        }

        #endregion

    }
}
