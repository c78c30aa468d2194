/*
 * Tests whether a value falls inside a DecimalRange, inclusive at both ends, and supplies the
 * comparison's localized display name.
 */
using System;
using System.Globalization;

namespace ExplorerFramework
{
    public class DecimalInRangeComparison : StatelessComparisonPredicate
    {
        /// <summary>
        /// x must be IConvertible and y a DecimalRange, otherwise the result is false; with Minimum
        /// 1 and Maximum 5, 5 gives true and 5.01 false, and if Minimum exceeds Maximum no value
        /// passes.
        /// </summary>
        public override bool Evaluate(object x, object y)
        {
            IConvertible convertValue = x as IConvertible;
            if (null == convertValue)
                return false;

            DecimalRange decimalRange = y as DecimalRange;
            if (null == decimalRange)
                return false;

            decimal value = convertValue.ToDecimal(CultureInfo.CurrentCulture.NumberFormat);
            return (decimalRange.Minimum <= value) && (value <= decimalRange.Maximum);
        }

        public override string DisplayName
        {
            get
            {
                return ExplorerFrameworkResources.Resources["DecimalInRangeComparison"].ToString();
            }
        }
    }
}
