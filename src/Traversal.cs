/*
 * Builds a flat list of nodes by walking a tree depth-first from a root that a subclass supplies.
 * RunTraversal replaces the list, visits the root and then recurses into the children. Each visit
 * sets the node's parent, appends the node and calls UpdateChildList, so that node's Children are
 * filled before they are walked. For a root R whose children are A (which has child A1) and B, the
 * list reads R, A, A1, B.
 */
using System.Collections.Generic;

using CSharpUtilities;

namespace ExplorerFramework
{
  /// <summary>
  /// Base class for Traversals - use to define hierachies or groups of TraversalNodes.
  /// </summary>
  public abstract class Traversal
  {
    #region Public Members
    /// <summary>
    /// Recover entire list.
    /// </summary>
    /// <returns>List of new nodes</returns>
    public virtual List<TraversalNode> RunTraversal()
    {
      // Clean out list
      ResetList();

      // Start traversal
      mCurrentRootNode = GetRootNode();

      // The root gets a null parent. A null root leaves the list empty, because both VisitNode and
      // TraverseChildren return early on null.
      VisitNode(mCurrentRootNode, null);
      TraverseChildren(mCurrentRootNode);

      // Done
      return mTraversalList;
    }

    /// <summary>
    /// Recalculate children list for a specific node.
    /// </summary>
    /// <param name="parent">Node to use to recalculate</param>
    public abstract void UpdateChildList(TraversalNode parent);

    /// <summary>
    /// The current root node of the traversal.
    /// </summary>
    public virtual TraversalNode CurrentRootNode
    {
      get { return mCurrentRootNode; }
    }

    /// <summary>
    /// The current child nodes of the root node.
    /// </summary>
    public virtual List<TraversalNode> CurrentTraversalList
    {
      // This is null until the first RunTraversal. Each run makes a new list, so a list returned
      // earlier keeps its old contents.
      get { return mTraversalList; }
    }
    #endregion

    #region Protected Members
    /// <summary>
    /// Reset traversal list
    /// </summary>
    protected virtual void ResetList()
    {
      mTraversalList = new List<TraversalNode>();
    }

    /// <summary>
    /// Add new nodes to the traversal list.
    /// </summary>
    /// <param name="node"></param>
    protected virtual void AppendNode(TraversalNode node)
    {
      mTraversalList.Add(node);
    }

    /// <summary>
    /// Visit new nodes in the traversal
    /// </summary>
    /// <param name="node">Current node that is being visited</param>
    /// <param name="parent">Parent item</param>
    protected virtual void VisitNode(TraversalNode node, TraversalNode parent)
    {
      if (node == null)
      {
        return;
      }

      // Passed in parameter is TraversalNode specific, don't assume we know its structure here.
      node.ParentNode = parent;
      // Appending before UpdateChildList and before any recursion puts each node ahead of all its
      // descendants, which gives pre-order.
      AppendNode(node);

      // Calculate any new children of the node.
      UpdateChildList(node);
    }

    /// <summary>
    /// Traverse through each of the parent's children.
    /// </summary>
    /// <param name="parent">Node whose children need to be traversed</param>
    protected virtual void TraverseChildren(TraversalNode parent)
    {
      if (parent == null)
      {
        return;
      }

      // Call the traversal algorithm for each of the
      // node's children.
      foreach (TraversalNode n in parent.Children)
      {
        // The visit must come first, because it fills n.Children through UpdateChildList, and the
        // recursive call then walks that list.
        VisitNode(n, parent);

        TraverseChildren(n);
      }
    }

    /// <summary>
    /// Return a handle to the root node.
    /// </summary>
    /// <returns>The root node of this traversal</returns>
    protected abstract TraversalNode GetRootNode();
    #endregion

    #region Private Members
    private List<TraversalNode> mTraversalList;
    private TraversalNode mCurrentRootNode;
    #endregion
  }
}
