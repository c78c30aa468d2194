using System.Collections.Generic;

namespace ExplorerFramework
{
	/// <summary>
	/// The Explorer interface mandates a manner of activity out of any class, allowing a TraversalNode to interact with the underlying system.
	/// </summary>
	public interface Explorer
	{
		/// <summary>
		/// Will clear the actual node selection.
		/// </summary>
		void ClearNodeSelection();
		/// <summary>
		/// Finds the currently selected nodes.
		/// </summary>
		void FindSelected();
		/// <summary>
		/// Focuses the node with the supplied reference ID and starts renaming it.
		/// </summary>
		void FocusAndRename(int refID);
		/// <summary>
		/// Retrieve the actual TraversalNode currently focused.
		/// </summary>
		/// <returns>The node under focus; possibly null.</returns>
		TraversalNode FocusedNode { get; }
		/// <summary>
		/// The DataFacade used by this Explorer.
		/// </summary>
		DataFacade DataFacade { get; }
		/// <summary>
		/// The name of this Explorer.
		/// </summary>
		string ExplorerName { get; }
		/// <summary>
		/// Retrieve the selected nodes.
		/// </summary>
		/// <param name="onlyMaxNodes">Indicates to retrieve only those nodes that are 3D Studio Max nodes.</param>
		/// <returns>An array of TraversalNodes, pointing to all the selected nodes and within the requested parameters.</returns>
		TraversalNode[] GetSelectedNodes(bool onlyMaxNodes, bool excludeSceneXRefNodes, bool excludeRootNodes);
		/// <summary>
		/// Counts the number of nodes currently selected.
		/// </summary>
		/// <param name="onlyMaxNodes">Indicates to count only those nodes that are 3D Studio Max nodes.</param>
		/// <returns>A number representing the number of nodes in the Selection.</returns>
		int GetSelectedNodeCount(bool onlyMaxNodes, bool excludeSceneXRefNodes, bool excludeRootNodes);
		/// <summary>
		/// Indicates if the Selected list contains at least one TraversalNode.
		/// </summary>
		/// <param name="onlyMaxNodes">Indicates to operate only with those nodes that are 3D Studio Max nodes</param>
		/// <returns>True if at least one node is selected; false otherwise.</returns>
		bool HasSelectedNodes(bool onlyMaxNodes, bool excludeSceneXRefNodes, bool excludeRootNodes);
		/// <summary>
		/// Indicates if the TraversalNode is currently selected
		/// </summary>
		bool IsNodeSelected(TraversalNode node);
		/// <summary>
		/// Will add the node to the selection list.
		/// </summary>
		/// <param name="node">The node to add to the Selection, nulls do nothing.</param>
		void SelectNode(TraversalNode node);
		/// <summary>
		/// Request to remove the supplied node from the Selection.
		/// </summary>
		/// <param name="node">The node to remove.</param>
		void DeselectNode(TraversalNode node);
		/// <summary>
		/// Adds the full collection of nodes to the current selection collection.
		/// </summary>
		void SelectNodes(IEnumerable<TraversalNode> nodeList);
		/// <summary>
		/// Using the supplied TraversalNode collection, remove any that are present in the SelectedList.
		/// </summary>
		void DeselectNodes(IEnumerable<TraversalNode> nodeList);
		/// <summary>
		/// Performs a deselect on all current items, and then selects only those present in the supplied parameter.
		/// </summary>
		void SetSelectedNodes(IEnumerable<TraversalNode> nodeList);
		/// <summary>
		/// Retrieve a pointer to the BackgroundCommandRunner for this Explorer object.
		/// </summary>
		BackgroundCommandRunner BackgroundCommandRunner { get; }
	}
}
