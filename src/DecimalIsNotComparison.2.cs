/*
 * Passes when two values differ numerically after conversion to decimal. For inputs that can be
 * converted, it is the opposite of DecimalIsComparison.
 */
using System;
using System.Globalization;
using System.Windows;

namespace ExplorerFramework
{
    public class DecimalIsNotComparison : StatelessComparisonPredicate
    {
        #region CompareComparison Members

        public override bool Evaluate(object x, object y)
        {
            // The same reference, including both sides being null, is never different.
            if (x == y)
                return false;

            var lhs = x as IConvertible;
            // A side that is not IConvertible counts as different, so the result is true.
            // DecimalIsComparison returns false in this case.
            if (lhs == null)
                return true;

            var rhs = y as IConvertible;
            if (rhs == null)
                return true;

            var left = lhs.ToDecimal(CultureInfo.CurrentCulture.NumberFormat);
            var right = rhs.ToDecimal(CultureInfo.CurrentCulture.NumberFormat);

            // For example, 4 against 4.0 converts to 4m and 4m, so the result is false.
            return !Decimal.Equals(left, right);
        }

        public override string DisplayName
        {
            get { return ExplorerFrameworkResources.Resources["DecimalIsNotComparison"].ToString(); }
        }

        #endregion
    }
}
