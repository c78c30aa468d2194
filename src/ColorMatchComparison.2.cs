/*
 * Passes when a Color value lies within a per-channel tolerance of a reference color given as a
 * ColorTolerance.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace ExplorerFramework
{
    public class ColorMatchComparison : StatelessComparisonPredicate
    {
        public override bool Evaluate(object x, object y)
        {
            // A non-color value or a missing tolerance never matches.
            if (!(x is Color))
                return false;
            var color = (Color) x;

            var tolerance = y as ColorTolerance;
            if (tolerance == null)
                return false;

            // For example, the color (100,100,100) against (105,98,100) with tolerance 5 gives
            // differences of 5, 2 and 0. All are at most 5, so it matches. Alpha is ignored.
            if (Math.Abs(color.R - tolerance.Color.R) > tolerance.Tolerance) return false;
            if (Math.Abs(color.G - tolerance.Color.G) > tolerance.Tolerance) return false;
            return Math.Abs(color.B - tolerance.Color.B) <= tolerance.Tolerance;
        }

        public override string DisplayName
        {
            get { return ExplorerFrameworkResources.Resources["ColorMatchComparison"].ToString(); }
        }
    }
}
