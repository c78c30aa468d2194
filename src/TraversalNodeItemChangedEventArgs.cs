/*
 * Reports a changed node as a standard ItemChanged list notification, with the node's cached list
 * index placed in NewIndex so list-bound views can find the row. It also keeps the node itself for
 * handlers.
 */
using System.ComponentModel;

namespace ExplorerFramework
{
  public class TraversalNodeItemChangedEventArgs : ListChangedEventArgs
  {
    /// <summary>
    /// Create a new TraversalNodeItemChangedEventArgs.  This is used when a property changes in one of the TraversalNodes of a TraversalList.
    /// </summary>
    /// <param name="node">The TraversalNode that had its data changed.</param>
    public TraversalNodeItemChangedEventArgs(TraversalNode node)
        : base(ListChangedType.ItemChanged, node.CachedListIndex)
    {
      // The index is read once, at construction. If the node later moves, this event still holds
      // the old position, for example 3, and a node that failed the filter gives -1. A null node
      // throws when its CachedListIndex is read in the base call.
      mTraversalNode = node;
    }

    /// <summary>
    /// Create a new TraversalNodeItemChangedEventArgs.  This is used when a property changes in one of the TraversalNodes of a TraversalList.
    /// </summary>
    /// <param name="node">The TraversalNode that had its data changed.</param>
    /// <param name="changedProperty">The property that changed.</param>
    public TraversalNodeItemChangedEventArgs(TraversalNode node, PropertyDescriptor changedProperty)
      : base(ListChangedType.ItemChanged, node.CachedListIndex, changedProperty)
    {
      // Works the same way as the other constructor, but also passes the changed
      // PropertyDescriptor so that handlers can refresh only that property.
      mTraversalNode = node;
    }

    /// <summary>
    /// TraversalNode that changed.
    /// </summary>
    public TraversalNode TraversalNode
    {
      get { return mTraversalNode; }
    }

    private readonly TraversalNode mTraversalNode;
  }
}
