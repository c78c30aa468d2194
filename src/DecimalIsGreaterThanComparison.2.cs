/*
 * Passes when the value, converted to decimal, is strictly greater than the reference value.
 */
using System;
using System.Globalization;
using System.Windows;

namespace ExplorerFramework
{
    public class DecimalIsGreaterThanComparison : StatelessComparisonPredicate
    {
        public override bool Evaluate(object x, object y)
        {
            // The same reference, including both sides being null, cannot be strictly greater, so
            // the result is false without any conversion.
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

            // For example, 7 against 5.5 converts to 7m and 5.5m; Compare returns a positive
            // number, so the result is true.
            return Decimal.Compare(left, right) > 0;
        }

        public override string DisplayName
        {
            get { return ExplorerFrameworkResources.Resources["DecimalIsGreaterThanComparison"].ToString(); }
        }
    }
}
