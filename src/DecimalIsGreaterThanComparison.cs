/*
 * Tests whether x is numerically greater than y after both are converted to decimal, and supplies
 * the localized display name.
 */
using System;
using System.Globalization;

namespace ExplorerFramework
{
    public class DecimalIsGreaterThanComparison : StatelessComparisonPredicate
    {
        public override bool Evaluate(object x, object y)
        {
            // Both null or the same instance gives false, since a value is not greater than
            // itself.
            if (x == y)
                return false;
            IConvertible valueX = x as IConvertible;
            if (null == valueX)
                return false;
            IConvertible valueY = y as IConvertible;
            if (null == valueY)
                return false;
            decimal v0 = valueX.ToDecimal(CultureInfo.CurrentCulture.NumberFormat);
            decimal v1 = valueY.ToDecimal(CultureInfo.CurrentCulture.NumberFormat);
            // For example, 3 against 2.5 gives true and 2 against 2.0 gives false.
            return (decimal.Compare(v0, v1) > 0);
        }

        public override string DisplayName
        {
            get
            {
                return ExplorerFrameworkResources.Resources["DecimalIsGreaterThanComparison"].ToString();
            }
        }
    }
}
