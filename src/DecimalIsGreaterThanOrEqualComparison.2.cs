/*
 * Passes when the value, converted to decimal, is greater than or equal to the reference value.
 */
using System;
using System.Globalization;
using System.Windows;

namespace ExplorerFramework
{
    public class DecimalIsGreaterThanOrEqualComparison : StatelessComparisonPredicate
    {
        #region CompareComparison Members

        public override bool Evaluate(object x, object y)
        {
            // The same reference, including both sides being null, counts as equal, so the result
            // is true without converting.
            if (x == y)
                return true;

            var lhs = x as IConvertible;
            if (lhs == null)
                return false;

            var rhs = y as IConvertible;
            if (rhs == null)
                return false;

            var left = lhs.ToDecimal(CultureInfo.CurrentCulture.NumberFormat);
            var right = rhs.ToDecimal(CultureInfo.CurrentCulture.NumberFormat);

            // For example, int 5 against double 5.0 converts to 5m and 5m; Compare returns 0, and
            // 0 >= 0 gives true.
            return Decimal.Compare(left, right) >= 0;
        }

        public override string DisplayName
        {
            get { return ExplorerFrameworkResources.Resources["DecimalIsGreaterThanOrEqualComparison"].ToString(); }
        }

        #endregion
    }
}
