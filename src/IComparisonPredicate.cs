/*
 * Evaluate takes two untyped objects and returns a bool, and DisplayName gives readable text; the
 * comparisons in this library implement both members.
 */
using ExplorerFramework;

namespace ExplorerFramework
{
  /// <summary>
  /// Performs a comparison between two objects.
  /// </summary>
  public interface IComparisonPredicate
  {
    /// <summary>
    /// Perform an operation on two objects and return the result.
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    bool Evaluate(object x, object y);

    string DisplayName { get; }
  }
}
