/*
 * Passes when the value, converted to decimal, is strictly less than the reference value.
 */
using System;
using System.Globalization;
using System.Windows;

namespace ExplorerFramework
{
    public class DecimalIsLessThanComparison : StatelessComparisonPredicate
    {
        public override bool Evaluate(object x, object y)
        {
            // The same reference, including both sides being null, cannot be strictly less, so the
            // result is false.
            if (x == y)
                return false;

            var lhs = x as IConvertible;
            if (lhs == null)
                return false;

            var rhs = y as IConvertible;
            if (rhs == null)
                return false;

            var left = lhs.ToDecimal(CultureInfo.CurrentCulture.NumberFormat);
            var right = rhs.ToDecimal(CultureInfo.CurrentCulture.NumberFormat);

            // For example, 2 against 3 converts to 2m and 3m; Compare returns a negative number,
            // so the result is true.
            return Decimal.Compare(left, right) < 0;
        }

        public override string DisplayName
        {
            get { return ExplorerFrameworkResources.Resources["DecimalIsLessThanComparison"].ToString(); }
        }
    }
}
