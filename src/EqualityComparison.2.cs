/*
 * Matches values that are equal by object.Equals, with two nulls counting as equal.
 */
namespace ExplorerFramework
{
    public class EqualityComparison : StatelessComparisonPredicate
    {
        #region StatelessComparisonPredicate Members

        public override bool Evaluate(object x, object y)
        {
            // Nulls are handled first, so x.Equals is never called on a null.
            if (x == null && y == null)
                return true;
            if (x == null || y == null)
                return false;
            // Uses x's own Equals, so boxed int 1 and long 1 are not equal.
            return x.Equals(y);
        }

        public override string DisplayName
        {
            get
            {
                return ExplorerFrameworkResources.Resources["EqualityComparison"].ToString();
            }
        }

        #endregion
    }
}
