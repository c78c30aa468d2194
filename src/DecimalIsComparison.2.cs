/*
 * Tests numeric equality after converting both sides to decimal, so values of different numeric
 * types can be compared.
 */
using System;
using System.Globalization;
using System.Windows;

namespace ExplorerFramework
{
    public class DecimalIsComparison : StatelessComparisonPredicate
    {
        public override bool Evaluate(object x, object y)
        {
            // This is a reference check. It is true when both sides are null or are the same boxed
            // object.
            if (x == y)
                return true;

            var lhs = x as IConvertible;
            if (lhs == null)
                return false;

            var rhs = y as IConvertible;
            if (rhs == null)
                return false;

            // Both sides are converted to decimal. For example, int 3 and double 3.0 both become
            // 3m and compare equal, which object.Equals would not do.
            var left = lhs.ToDecimal(CultureInfo.CurrentCulture.NumberFormat);
            var right = rhs.ToDecimal(CultureInfo.CurrentCulture.NumberFormat);

            return Decimal.Equals(left, right);
        }

        public override string DisplayName
        {
            get { return ExplorerFrameworkResources.Resources["DecimalIsComparison"].ToString(); }
        }
    }
}
