/*
 * Declares lookups of a node's maximum and minimum bound, returned as object, so callers must
 * cast.
 */
namespace ExplorerFramework
{
  /// <summary>
  /// Interface to get the upper and lower bounds of a node.
  /// </summary>
  public interface IBounded
  {
    object GetMaximumBound(TraversalNode node);
    object GetMinimumBound(TraversalNode node);
  }
}
