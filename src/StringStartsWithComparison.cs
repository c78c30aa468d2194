/*
 * Tests whether the text of x begins with the text of y, ignoring case under the current culture,
 * and takes its display name from the resource table.
 */
using System;
using System.Runtime.CompilerServices;
using ExplorerFramework;

namespace ExplorerFramework
{
  /// <summary>
  /// Compare using the 'starts with' comparison function
  /// </summary>
  public class StringStartsWithComparison : StatelessComparisonPredicate
  {
    #region StatelessComparisonPredicate Overrides
    /// <summary>
    /// Evaluate the 'starts with' case insensitive comparison between two objects.
    /// </summary>
    /// <param name="x">The first object to be compared</param>
    /// <param name="y">The second object to be compared</param>
    /// <returns></returns>
    public override bool Evaluate(object x, object y)
    {
		
      // A null prefix matches anything, even a null x, because y is checked before x.
      if (y == null)
      {
        return true;
      }

      if (x == null)
      {
        return false;
      }

      // For example, x = "Box01" with y = "box" gives true, while x = "Box" with y = "Box01" gives
      // false.
      return x.ToString().StartsWith(y.ToString(), StringComparison.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// Return the resource string for a user readable description.
    /// </summary>
    public override string DisplayName
    {
      get
      {
        return ExplorerFrameworkResources.Resources["StringStartsWithComparison"].ToString();
      }
    }
    #endregion
  }
}
