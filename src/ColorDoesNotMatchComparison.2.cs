/*
 * Passes when a Color value differs from a reference color by more than a tolerance in any RGB
 * channel. It gives exactly the opposite result of ColorMatchComparison for every input.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace ExplorerFramework
{
    public class ColorDoesNotMatchComparison : StatelessComparisonPredicate
    {
        #region CompareComparison Members

        public override bool Evaluate(object x, object y)
        {
            // Non-color values and a missing ColorTolerance count as not matching, so the result
            // is true.
            if (!(x is Color))
                return true;
            var color = (Color) x;

            var tolerance = y as ColorTolerance;
            if (tolerance == null)
                return true;

            // A single channel beyond tolerance is enough. For example, with tolerance 5, R values
            // of 106 and 100 differ by 6, so the result is true. Alpha is never compared.
            if (Math.Abs(color.R - tolerance.Color.R) > tolerance.Tolerance) return true;
            if (Math.Abs(color.G - tolerance.Color.G) > tolerance.Tolerance) return true;
            return Math.Abs(color.B - tolerance.Color.B) > tolerance.Tolerance;
        }

        public override string DisplayName
        {
            get { return ExplorerFrameworkResources.Resources["ColorDoesNotMatchComparison"].ToString(); }
        }

        #endregion
    }
}
