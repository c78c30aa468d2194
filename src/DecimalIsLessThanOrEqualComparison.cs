/*
 * Tests whether x is numerically less than or equal to y after decimal conversion, and supplies
 * the localized display name.
 */
using System;
using System.Globalization;

namespace ExplorerFramework
{
    public class DecimalIsLessThanOrEqualComparison : StatelessComparisonPredicate
    {
        public override bool Evaluate(object x, object y)
        {
            // Both null or the same instance counts as equal, so the result is true.
            if (x == y)
                return true;
            IConvertible valueX = x as IConvertible;
            if (null == valueX)
                return false;
            IConvertible valueY = y as IConvertible;
            if (null == valueY)
                return false;
            decimal v0 = valueX.ToDecimal(CultureInfo.CurrentCulture.NumberFormat);
            decimal v1 = valueY.ToDecimal(CultureInfo.CurrentCulture.NumberFormat);
            // For example, 3 against 3.0 gives true; a value that is not IConvertible on either
            // side gives false.
            return (decimal.Compare(v0, v1) <= 0);
        }

        public override string DisplayName
        {
            get
            {
                return ExplorerFrameworkResources.Resources["DecimalIsLessThanOrEqualComparison"].ToString();
            }
        }
    }
}
