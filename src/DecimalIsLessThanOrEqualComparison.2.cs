using System;
using System.Globalization;
using System.Windows;

namespace ExplorerFramework
{
    /// <summary>
    /// x == y compares references. Boxed numbers are separate objects, so in practice this holds
    /// only when both are null, which counts as equal and therefore matches.
    /// </summary>
    public class DecimalIsLessThanOrEqualComparison : StatelessComparisonPredicate
    {
        public override bool Evaluate(object x, object y)
        {
            if (x == y)
                return true;

            var lhs = x as IConvertible;
            if (lhs == null)
                return false;

            var rhs = y as IConvertible;
            if (rhs == null)
                return false;

            // Strings are parsed with the current culture, so "1,5" is 1.5 under a comma-decimal
            // culture. Non-numeric text throws FormatException.
            var left = lhs.ToDecimal(CultureInfo.CurrentCulture.NumberFormat);
            var right = rhs.ToDecimal(CultureInfo.CurrentCulture.NumberFormat);

            return Decimal.Compare(left, right) <= 0;
        }

        public override string DisplayName
        {
            get { return ExplorerFrameworkResources.Resources["DecimalIsLessThanOrEqualComparison"].ToString(); }
        }
    }
}
