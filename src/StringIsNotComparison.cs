/*
 * Returns the exact opposite of the case-insensitive 'is' test for every input, nulls included,
 * and takes its display name from the resource table.
 */
using System;
using System.Runtime.CompilerServices;
using ExplorerFramework;

namespace ExplorerFramework
{
  /// <summary>
  /// Compare using the 'is not' comparison function
  /// </summary>
  public class StringIsNotComparison : StatelessComparisonPredicate
  {
    #region StatelessComparisonPredicate Overrides
    /// <summary>
    /// Evaluate the 'is not' case insensitive comparison between two objects.
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public override bool Evaluate(object x, object y)
    {
      if ((x == null) && (y == null))
      {
        // Both null means the two texts are the same, so 'is not' is false; exactly one null gives
        // true.
        return false;
      }

      if ((x == null) || (y == null))
      {
        return true;
      }

      // For example, "Box" against "BOX" gives false, and "Box" against "Box01" gives true.
      return !string.Equals(x.ToString(), y.ToString(), StringComparison.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// Return the resource string for a user readable description.
    /// </summary>
    public override string DisplayName
    {
      get
      {

        return ExplorerFrameworkResources.Resources["StringIsNotComparison"].ToString();
      }
    }
    #endregion
  }
}
