/*
 * Tests whether two objects read as the same text, ignoring case under the current culture, and
 * takes its display name from the resource table.
 */
using System;
using System.Runtime.CompilerServices;

namespace ExplorerFramework
{
  /// <summary>
  /// Compare using the 'is' comparison function
  /// </summary>
  public class StringIsComparison : StatelessComparisonPredicate
  {
    #region StatelessComparisonPredicate Overrides
    /// <summary>
    /// Evaluate the 'is' case insensitive comparison between two objects.
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public override bool Evaluate(object x, object y)
    {
      // Two nulls count as equal, and one null against a value counts as unequal, before ToString
      // is ever called.
      if ((x == null) && (y == null))
      {
        return true;
      }

      if ((x == null) || (y == null))
      {
        return false;
      }

      // Compares the ToString results, so the number 5 and the string "5" match, as do "Box" and
      // "BOX".
      return string.Equals(x.ToString(), y.ToString(), StringComparison.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// Return the resource string for a user readable description.
    /// </summary>
    public override string DisplayName
    {
      get
      {
        return ExplorerFrameworkResources.Resources["StringIsComparison"].ToString();
      }
    }
    #endregion
  }
}
