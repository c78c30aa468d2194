/*
 * Declares the selection contract that the UI uses on an explorer: querying, adding, removing and
 * replacing selected nodes. It also gives access to the focused node, a command runner, a data
 * facade and the explorer's name.
 */
using System.Collections.Generic;

using CSharpUtilities;

namespace ExplorerFramework
{
  /// <summary>
  /// High-level interface for the UI to manage selection on the current Explorer
  /// </summary>
  public interface Explorer
  {
      /// <summary>
      /// GetSelectedNodes, GetSelectedNodeCount and HasSelectedNodes take the same three flags in
      /// the same order, so a caller can pass identical arguments to all three.
      /// </summary>
      TraversalNode[] GetSelectedNodes(bool onlyMaxNodes, bool excludeSceneXRefNodes, bool excludeRootNodes);
      int GetSelectedNodeCount(bool onlyMaxNodes, bool excludeSceneXRefNodes, bool excludeRootNodes);
      bool HasSelectedNodes(bool onlyMaxNodes, bool excludeSceneXRefNodes, bool excludeRootNodes);
      bool IsNodeSelected(TraversalNode node);
      void SelectNode(TraversalNode node);
      void DeselectNode(TraversalNode node);
      void SelectNodes(IEnumerable<TraversalNode> nodeList);
      void DeselectNodes( IEnumerable<TraversalNode> nodeList );
      void SetSelectedNodes(IEnumerable<TraversalNode> nodeList);
      void ClearNodeSelection();
      TraversalNode FocusedNode { get; }
      BackgroundCommandRunner BackgroundCommandRunner { get; }
      DataFacade DataFacade { get; }
      string ExplorerName { get; }
      void FocusAndRename(int refID);
      void FindSelected();
  }
}
