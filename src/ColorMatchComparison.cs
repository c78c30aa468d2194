/*
 * Matches only when the value is a Color, the reference is a ColorTolerance, and each of red,
 * green and blue is within the tolerance; alpha is ignored. For example, with tolerance 10 and
 * reference (100,100,100), the value (105,92,110) matches.
 */
using System;
using System.Drawing;

namespace ExplorerFramework
{
	public class ColorMatchComparison : StatelessComparisonPredicate
	{
		public override bool Evaluate(object x, object y)
		{
			if (!(x is Color))
			{
				return false;
			}
			Color xColor = (Color)x;
			var colorRef = y as ColorTolerance;
			if (colorRef == null)
			{
				return false;
			}			

			if ((Math.Abs(xColor.R - colorRef.Color.R) <= colorRef.Tolerance) &&
				(Math.Abs(xColor.G - colorRef.Color.G) <= colorRef.Tolerance) &&
				(Math.Abs(xColor.B - colorRef.Color.B) <= colorRef.Tolerance))
				return true;
			else return false;
		}

		public override string DisplayName
		{
			get
			{
				return ExplorerFrameworkResources.Resources["ColorMatchComparison"].ToString();
			}
		}
	}
}
