/*
 * Tests whether x is numerically less than y after both are converted to decimal, and supplies the
 * localized display name.
 */
using System;
using System.Globalization;

namespace ExplorerFramework
{
    public class DecimalIsLessThanComparison : StatelessComparisonPredicate
    {
        public override bool Evaluate(object x, object y)
        {
            // Both null or the same instance gives false, since a value is not less than itself.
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
            // For example, 2.5 against 3 gives true and 3 against 3 gives false.
            return (decimal.Compare(v0, v1) < 0);
        }

        public override string DisplayName
        {
            get
            {
                return ExplorerFrameworkResources.Resources["DecimalIsLessThanComparison"].ToString();
            }
        }
    }
}
