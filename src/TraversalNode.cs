/*
 * Serves as the abstract base for nodes in a browsed tree. Each node holds a parent link, a
 * mutable child list, two change events and a cached list index. Subclasses supply identity
 * through Equals, GetHashCode and AnimatableID, and Traversal fills ParentNode and Children while
 * it walks. The Raise methods go through the protected On methods, so overriding those changes
 * every notification. Dispose and the finalizer both end in Dispose(bool), which drops event
 * handlers and links and marks the node disposed.
 */
using System;
using System.Collections.Generic;
using CSharpUtilities;

namespace ExplorerFramework
{
	/// <summary>
	/// Base class for custom treeview and listview items
	/// </summary>
	public abstract class TraversalNode : IDisposable
	{
		#region Public Members

		#region Dispose Support
		/// <summary>
		/// Finalizer
		/// </summary>
		~TraversalNode()
		{
			// Runs the same cleanup path as Dispose, with false for the disposing flag.
			Dispose(false);
		}

		/// <summary>
		/// Dispose this object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Cleanly reset the instance - drop all handles on any references, shut down events, etc.
		/// </summary>
		public virtual void DropReferences()
		{
			// Setting the events to null removes every subscriber at once, so no handler stays
			// attached to this node.
			TraversalChanged = null;
			NodePropertyChanged = null;
			mParentNode = null;
			// Only this node's list is emptied. The former children are not disposed and keep
			// their own ParentNode.
			mChildList.Clear();
		}

		/// <summary>
		/// Return true if the instance has been disposed
		/// </summary>
		public virtual bool IsDisposed
		{
			get { return mDisposed; }
		}
		#endregion

		#region Standard Access Methods
		/// <summary>
		/// Return an object that uniquely identifies this item
		/// </summary>
		public object ID
		{
			get { return this; }
		}

		/// <summary>
		/// Return the parent of the item
		/// </summary>
		public object ParentID
		{
			// This matches the parent's ID, since ID returns the instance. It is null for a root,
			// whose ParentNode Traversal sets to null, and for a node that has never been visited.
			get { return this.ParentNode; }
		}
		#endregion

		#region TraversalNode Support
		/// <summary>
		/// Provides a unique node ID suitable for animation
		/// </summary>
		/// <returns></returns>
		public abstract uint AnimatableID();

		/// <summary>
		/// Determine whether another object represents the same node.
		/// </summary>
		/// <param name="other">Object to compare with</param>
		/// <returns>True if both represent the same node</returns>
		public abstract override bool Equals(object other);

		/// <summary>
		/// Hash code consistent with Equals.
		/// </summary>
		/// <returns></returns>
		public abstract override int GetHashCode();

		/// <summary>
		/// Get and Set the parent of the node.
		/// </summary>
		public TraversalNode ParentNode
		{
			get { return mParentNode; }
			set { mParentNode = value; }
		}

		/// <summary>
		/// Return the list of the children
		/// </summary>
		public IList<TraversalNode> Children
		{
			// Returns the live list, not a copy, so callers can add or remove children. Traversal
			// reads this list right after UpdateChildList has filled it.
			get { return mChildList; }
		}

		/// <summary>
		/// Delegate for node update notification
		/// </summary>
		public event EventHandler TraversalChanged;

		/// <summary>
		/// Inform any interested parties that we have changed.
		/// </summary>
		public virtual void RaiseTraversalChanged()
		{
			// Goes through the protected hook, so a subclass that overrides OnTraversalChanged
			// changes this public entry point too.
			OnTraversalChanged();
		}

        /// <summary>
        /// Signal when a node property has changed.
        /// </summary>
        public event EventHandler NodePropertyChanged;

        /// <summary>
        /// Inform any interested parties that a property in this node has changed.
        /// </summary>
        public virtual void RaiseNodePropertyChanged()
        {
            this.OnNodePropertyChanged();
        }

		/// <summary>
		/// Cached Index into the current zero-overhead list.  Do not set or access this member unless you are sure you know what it is.  In general, try to use CachedListIndex, PassedFilter, or mCachedTraversalList.
		/// </summary>
		/// <hack>TraversalNodes should be agnostic about their use in a cached traversal list.  They should have no concept of the list at all.  This variable provides portability because we currently can't get inlining of the new zero-overhead list.</hack>
		public int CachedListIndex
		{
			get { return mCachedListIndex; }
			// Only code in this assembly can assign the index; code outside it can only read it.
			internal set { mCachedListIndex = value; }
		}

		/// <summary>
		/// True if the TraversalNode was last evaluated by the zero-overhead list's filter and passed.  False if the TraversalNode failed the filter, or if we have not evaluated the filter at all.
		/// </summary>
		public bool PassedFilter
		{
			// Derived from the index alone: -1 gives false, while 0 or 3 gives true, so no
			// separate flag has to be kept in step.
			get { return 0 <= mCachedListIndex; }
		}

		/// <summary>
		/// Indicates if this node can currently be picked or not.   This provides the maximum time frame to evaluate the situation, prior to actually enacting the most costly storage operations.
		/// </summary>
		/// <returns>PickState.None if irrelevant, PickState.PickOk if pickable, PickState.PickNo if not pickable</returns>
		public virtual PickState GetPickState()
		{
			// The base default reports that picking does not apply to this node.
			return PickState.None;
		}

		/// <summary>
		/// Called when this node has been picked under any circumstances including a drop onto or anywhere in a selection group.  This node may not be the node that the user actually hit in some cases.  On a drag-drop, this is usually called immediately prior to ExportProperties, ImportPorpertes, or CanImportProperties to give nodes that deeply cache time to prepare.
		/// </summary>
		/// <returns>Return true to continue, false to cause the entire pick operation to abort immediately with no more calls to OnPicked or ExportProperties</returns>
		public virtual bool OnPicked()
		{
			// With this default, a subclass that does not override OnPicked aborts any pick
			// operation at the first call.
			return false;
		}
		#endregion
		#endregion

		#region Protected Members

		/// <summary>
		/// Inform any interested parties that we have changed.
		/// </summary>
		protected virtual void OnTraversalChanged()
		{
			// Sends this node as the sender and EventArgs.Empty as the arguments, so handlers
			// learn only which node changed.
			DelegateCaller.Call(TraversalChanged, this, EventArgs.Empty);
		}

        /// <summary>
        /// Inform any interested parties that a node property has changed.
        /// </summary>
        protected virtual void OnNodePropertyChanged()
        {
            DelegateCaller.Call(NodePropertyChanged, this, EventArgs.Empty);
        }

		/// <summary>
		/// Handle the object disposal
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			// This runs whether disposing is true or false, so the finalizer path also clears
			// events and the child list.
			DropReferences();

			mDisposed = true;
			// Stops the finalizer from running after an explicit Dispose. The finalizer path
			// reaches this call too.
			GC.SuppressFinalize(this);
		}
		#endregion

		#region Private Members
		public enum PickState
		{
			PickOk,
			PickNo,
			None,
		}

		/// <summary>
		/// Starts at -1, so a new node reports PassedFilter as false until the list gives it a
		/// slot.
		/// </summary>
		private int mCachedListIndex = -1;
		private bool mDisposed;
		private TraversalNode mParentNode;
		/// <summary>
		/// Being readonly, the list object stays the same for the node's whole life, so Children
		/// and DropReferences always work on this one instance.
		/// </summary>
		private readonly List<TraversalNode> mChildList = new List<TraversalNode>();
		#endregion
	}
}
