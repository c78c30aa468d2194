/*
 * Exact inverse of the colour match. It returns true when the value is not a Color, when the
 * reference is not a ColorTolerance, or when red, green or blue differs by more than the
 * tolerance. Alpha is never compared.
 */
using System;
using System.Drawing;

namespace ExplorerFramework
{
	public class ColorDoesNotMatchComparison : StatelessComparisonPredicate
	{
		public override bool Evaluate(object x, object y)
		{
			if (!(x is Color))
			{
				return true;
			}
			Color xColor = (Color)x;
			var colorRef = y as ColorTolerance;
			if (colorRef == null)
			{
				return true;
			}

			if ((Math.Abs(xColor.R - colorRef.Color.R) <= colorRef.Tolerance) &&
				(Math.Abs(xColor.G - colorRef.Color.G) <= colorRef.Tolerance) &&
				(Math.Abs(xColor.B - colorRef.Color.B) <= colorRef.Tolerance))
				return false;				
			else return true;
		}

		public override string DisplayName
		{
			get
			{
				return ExplorerFrameworkResources.Resources["ColorDoesNotMatchComparison"].ToString();
			}
		}
	}
}
