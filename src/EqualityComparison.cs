/*
 * Tests general object equality for filters, with nulls handled explicitly.
 */
using System;

namespace ExplorerFramework
{
    public class EqualityComparison : StatelessComparisonPredicate
    {
        public override bool Evaluate(object x, object y)
        {
            /* Null checks are important for scenarios in which one of the objects
             * can be null. */

            if (null == x && null == y)
                return true;
            // Exactly one null means not equal.
            if (null == x || null == y)
                return false;
            // Equality follows x's type, so a boxed int 1 against a long 1 gives false, unlike the
            // decimal comparisons.
            return x.Equals(y);
        }

        public override string DisplayName
        {
            get
            {
                return ExplorerFrameworkResources.Resources["EqualityComparison"].ToString();
            }
        }
    }
}
