/*
 * Passes when a numeric-convertible value lies inside a DecimalRange, with both ends included.
 */
using System;
using System.Globalization;
using System.Windows;

namespace ExplorerFramework
{
    public class DecimalInRangeComparison : StatelessComparisonPredicate
    {
        public override bool Evaluate(object x, object y)
        {
            var lhs = x as IConvertible;
            if (lhs == null)
                return false;

            var decimalRange = y as DecimalRange;
            if (decimalRange == null)
                return false;

            // The conversion uses the current culture's number format, which matters when the
            // value is a string.
            var comparand = lhs.ToDecimal(CultureInfo.CurrentCulture.NumberFormat);

            // Both bounds are inclusive, so with the range 1 to 5 the values 1 and 5 both match.
            // If Minimum is greater than Maximum, no value matches.
            return decimalRange.Minimum <= comparand && comparand <= decimalRange.Maximum;
        }

        public override string DisplayName
        {
            get { return ExplorerFrameworkResources.Resources["DecimalInRangeComparison"].ToString(); }
        }
    }
}
