using System;
using System.ComponentModel;

namespace ExplorerFramework
{
	/// <summary>
	/// Specialized EventArgs type to handle sending a TraversalNode within an EventArgs
	/// and its cached list index.
	/// </summary>
	public class TraversalNodeItemChangedEventArgs : ListChangedEventArgs
	{
		#region Constructors
		
		/// <summary>
		/// Required initialzing argument constructor, that takes in a TraversalNode
		/// and label both this TraversalNode and its cached index number to
		/// this EventArgs object.
		/// </summary>
		/// <param name="node">
		/// The node to be added to this EventArgs object.
		/// </param>
		public TraversalNodeItemChangedEventArgs(TraversalNode node)
            : base(ListChangedType.ItemChanged, node.CachedListIndex)
		{
			// The index is captured at construction, so later re-indexing does not change it. It
			// is -1 for a node that failed the last filter. A null node throws before this line.
			mTraversalNode = node;
		}

        /// <summary>
        /// Names the changed property so listeners can refresh just that value rather than the
        /// whole item.
        /// </summary>
        public TraversalNodeItemChangedEventArgs(TraversalNode node, PropertyDescriptor changedProperty)
            : base(ListChangedType.ItemChanged, node.CachedListIndex, changedProperty)
        {
            mTraversalNode = node;
        }

		#endregion //Constructors
		#region Properties
		
		/// <summary>
		/// Readonly property that will be the TraversalNode specified in construction.
		/// </summary>
		public TraversalNode TraversalNode { get { return mTraversalNode; } }
		private readonly TraversalNode mTraversalNode;
		
		#endregion //Properties
	}
}
