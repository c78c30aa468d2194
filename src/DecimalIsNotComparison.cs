/*
 * Tests whether two values differ numerically after decimal conversion, and supplies the localized
 * display name.
 */
using System;
using System.Globalization;

namespace ExplorerFramework
{
    public class DecimalIsNotComparison : StatelessComparisonPredicate
    {
        public override bool Evaluate(object x, object y)
        {
            if (x == y)
                return false;
            IConvertible valueX = x as IConvertible;
            // Unlike the other decimal comparisons, a value that cannot be converted counts as
            // different, so null against 5 gives true.
            if (null == valueX)
                return true;
            IConvertible valueY = y as IConvertible;
            if (null == valueY)
                return true;
            decimal v0 = valueX.ToDecimal(CultureInfo.CurrentCulture.NumberFormat);
            decimal v1 = valueY.ToDecimal(CultureInfo.CurrentCulture.NumberFormat);
            // For example, 2 against 2.0 gives false, because both are 2m.
            return (!decimal.Equals(v0, v1));
        }

        public override string DisplayName
        {
            get
            {
                return ExplorerFrameworkResources.Resources["DecimalIsNotComparison"].ToString();
            }
        }
    }
}
