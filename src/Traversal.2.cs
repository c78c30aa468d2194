using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace ExplorerFramework
{
	/// <summary>
	/// Abstract definition of a Traversal machine, for taking a single root node
	/// and doing a "Hierarchical Search", which is a specialized Depth-first search thats
	/// implements the concept of a seperate "tree builder" method and a "parent locator"
	/// method.
	/// </summary>
	public abstract class Traversal
	{
		#region Methods
		
		/// <summary>
		/// The primary encouragement point for starting a Depth-first PRE-order
		/// traversal over each TraversalNode. This method uses the virtual method
		/// UpdateChildList to actually build out the child lists, while this
		/// traversal's internal node mechanisms creates the parent lists.
		/// </summary>
		/// <returns>
		/// A reference to the internal node list, just like doing a GetTraversalNodes
		/// request. The values inside this list will all have each of their ParentID's
		/// set to the Object in TraversalNode.ParentID, and each of their Children
		/// lists set as the inheritor deems fit by the UpdateChildList method.
		/// </returns>
		/// <remarks>
		/// See the ResetList, VisitNode, and TraverseChildren methods for more
		/// meaningful details of how each TraversalNodes "child->parent" list is
		/// built.
		/// </remarks>
		public virtual List<TraversalNode> RunTraversal()
		{
			// A fresh list is made each run, so a list returned earlier keeps its old contents.
			ResetList();
			// A null root yields an empty list, because VisitNode and TraverseChildren ignore
			// null.
			mCurrentRootNode = GetRootNode();
			
			// The root is the only node given a null ParentNode.
			VisitNode(mCurrentRootNode, null);
			// Pre-order: root A with children B (child C) and D yields A, B, C, D.
			TraverseChildren(mCurrentRootNode);
			
			return mTraversalList;
		}
		/// <summary>
		/// Called to force an update to a given child list, so that the specific
		/// type of Traversal can build its child list. This method is the primary
		/// method for "feeding" a Traversal with TraversalNodes.
		/// </summary>
		public abstract void UpdateChildList(TraversalNode parent);
		/// <summary>
		/// Called at the start of each RunTraversal. This method is used to
		/// locate the single root node that should be used as the "starting
		/// point" for the actual traversal logic.
		/// </summary>
		protected abstract TraversalNode GetRootNode();
		
		#endregion //Methods
		#region Internal Methods
		
		protected virtual void ResetList()
		{
			mTraversalList = new List<TraversalNode>();
		}
		protected virtual void AppendNode(TraversalNode node)
		{
			mTraversalList.Add(node);
		}
		protected virtual void VisitNode(TraversalNode node, TraversalNode parent)
		{
			if (node == null)
			{
				return;
			}

			// This is the basis of building the ParentID/ID lists. This behaviour
			// was updated for supporting build the child list as well.
			node.ParentNode = parent;
			// Appended before UpdateChildList, so list order is pre-order. UpdateChildList fills
			// node.Children, which TraverseChildren then walks.
			AppendNode(node);
			UpdateChildList(node);
		}
		/// <summary>
		/// Recursively visits every child of the parent node, depth-first.
		/// </summary>
		protected virtual void TraverseChildren(TraversalNode parent)
		{
			if (parent == null)
			{
				return;
			}
			
			// The recursion goes as deep as the tree. Children must form a tree, since a node
			// reachable from its own descendants makes this recurse without end.
			foreach(TraversalNode child in parent.Children)
			{
				VisitNode(child, parent);
				TraverseChildren(child);
			}
		}

		#endregion //Internal Methods
		#region Properties
		
		/// <summary>
		/// The output of the Traversal can be read from this property, but should
		/// never be altered. This is a readonly property that will return the
		/// last list built using the RunTraversal method at any given time during
		/// the lifetime of this Traversal.
		/// </summary>
		public virtual List<TraversalNode> CurrentTraversalList
		{
			get { return mTraversalList; }
		}
		/// <summary>
		/// The CurrentRootNode is label at the start of each RunTraversal
		/// method, and is obtained from the GetRootNode method. It should
		/// be considered readonly, so that it will only show a complete
		/// traversal and not partial results.
		/// </summary>
		public virtual TraversalNode CurrentRootNode
		{
			get { return mCurrentRootNode; }
		}
		
		#endregion //Properties
		#region Internal Fields
		
		private List<TraversalNode> mTraversalList;
		private TraversalNode mCurrentRootNode;
		
		#endregion //Internal Fields
	}
}
