/*
 * Tests whether two values are numerically equal once both are converted to decimal, and supplies
 * the localized display name.
 */
using System;
using System.Globalization;

namespace ExplorerFramework
{
    public class DecimalIsComparison : StatelessComparisonPredicate
    {
        public override bool Evaluate(object x, object y)
        {
            // This is reference equality on objects: it is true when both are null or both are the
            // same instance, while separately boxed equal values go on to conversion.
            if (x == y)
                return true;
            IConvertible valueX = x as IConvertible;
            if (null == valueX)
                return false;
            IConvertible valueY = y as IConvertible;
            if (null == valueY)
                return false;
            // For example, int 2 and double 2.0 both become 2m and compare equal; values that
            // cannot convert throw.
            decimal v0 = valueX.ToDecimal(CultureInfo.CurrentCulture.NumberFormat);
            decimal v1 = valueY.ToDecimal(CultureInfo.CurrentCulture.NumberFormat);
            return decimal.Equals(v0, v1);
        }

        public override string DisplayName
        {
            get
            {
                return ExplorerFrameworkResources.Resources["DecimalIsComparison"].ToString();
            }
        }
    }
}
