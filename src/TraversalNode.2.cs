using System;
using System.Windows.Forms;
using System.Collections.Generic;

using CSharpUtilities;

namespace ExplorerFramework
{
	/// <summary>
	/// A base class for composing a data hierarchically using CS Objects.
	/// </summary>
	/// <remarks>
	/// Inheritors of this class should expose data to the GUI over a series
	/// of Properties, that will then be accessible by searches, menus, and other
	/// utility systems.
	///
	/// When inheritors expose properties, they should additionally expose an
	/// ID property that is the unique object identifier for this node, and a
	/// ParentID property that is the reference object identifier the node will
	/// search for when traversing across all nodes for a hierarchical search.
	/// </remarks>
	public abstract class TraversalNode : IDisposable
	{
		#region Constructor & Destructor
		
		~TraversalNode()
		{
			// Reached only if Dispose was never called, since Dispose suppresses finalization.
			Dispose(false);
		}
		
		#endregion //Constructor & Destructor
		#region Members
		
		/// <summary>
		/// Returns the animatable identifier of the object this node represents.
		/// </summary>
		public abstract uint AnimatableID();
		/// <summary>
		/// When a TraversalNode inheritor is passed a child data source, this
		/// method should ensure equality between the passed parent and the
		/// function owner.
		/// </summary>
		public abstract override bool Equals(object other);
		/// <summary>
		/// Returns a hash code consistent with the inheritor's Equals override.
		/// </summary>
		public abstract override int GetHashCode();
		
		/// <summary>
		/// Destructor support, where the object can be vetted for proper disposal.
		/// </summary>
		public void Dispose()
		{
			// No guard is made, so repeated calls clear references again and keep IsDisposed true.
			Dispose(true);
		}
		/// <summary>
		/// Used to drop all internal references this object knows about, so that
		/// it should end back up on the managed heap to be crunched and thrown
		/// out.
		/// </summary>
		public virtual void DropReferences()
		{
			// Removes every subscriber. Only this node's own links are cleared: the parent's
			// Children still holds this node, and the children's ParentNode still points here.
			TraversalChanged = null;
			NodePropertyChanged = null;
			mParentNode = null;
			// Clearing in place empties the same list that Children hands out, so earlier callers
			// see it empty too.
			mChildList.Clear();
		}
		/// <summary>
		/// Basic accessor to the disposed flag, indicating if Dispose has been
		/// called on the object.
		/// </summary>
		public virtual bool IsDisposed { get { return mDisposed; } }

		#endregion //Members
		#region Properties
		
		/// <summary>
		/// An accessor to the node's tag, which is really an accessor to 'this'.
		/// </summary>
		public object ID { get { return this; } }
		/// <summary>
		/// An accessor to the node's parent tag, which is really an accessor to 'ParentNode'.
		/// </summary>
		public object ParentID { get { return ParentNode; } }
		/// <summary>
		/// The TraversalNode that should be considered the single object parent
		/// of this node.
		/// </summary>
		public TraversalNode ParentNode { get { return mParentNode; } set { mParentNode = value; } }
		/// <summary>
		/// A readonly list of this TraversalNode's current child objects. This
		/// property should never be used to add or remove children from the Traversal,
		/// the List objects contained in this property will only be correct depending
		/// on any one of the Traversal machines specific implementation and so its
		/// accuracy should not be trusted unless the inheritor is pointing this to
		/// a certified Traversal's child list.
		/// </summary>
		public IList<TraversalNode> Children { get { return mChildList; } }

		#endregion //Properties
		#region Events
		
		/// <summary>
		/// Occurs when the GUI should update children, either due to internal
		/// data changes to the internal set of lists, or when a proper Parent
		/// or ID field is changed on the current node.
		/// </summary>
		public event EventHandler TraversalChanged;
		/// <summary>
		/// This event specifies that the base GUI data-structure needs to be
		/// updated, but that a traversal is not needed. This event allows a node
		/// to specify an update on this node should be processed, but not the
		/// parent/child dependencies.
		/// </summary>
		/// <remarks>
		/// A prime example of how this event should be used is: someone updates
		/// a field in a file and saves it; because each node will have
		/// already wrapped the new information, the traversal nodes will only
		/// look to updated themselves and not their parents or children.
		/// </remarks>
		public event EventHandler NodePropertyChanged;
		/// <summary>
		/// Raises the NodePropertyChanged even handler.
		/// </summary>
		public virtual void RaiseNodePropertyChanged()
		{
			OnNodePropertyChanged();
		}
		/// <summary>
		/// Raises the TraversalChanged event handler list.
		/// </summary>
		public virtual void RaiseTraversalChanged()
		{
			OnTraversalChanged();
		}

		#endregion //Events
		#region Caching Field & Accessors
		
		/// <summary>
		/// A node can maintain some local knowledge of its index in the list,
		/// that is updated for each search it goes through.
		/// </summary>
		public int CachedListIndex
		{
			// Only this assembly assigns the index.
			internal set { mCachedListIndex = value; }
			get { return mCachedListIndex; }
		}
		/// <summary>
		/// Accessor to indicate if this TraversalNode passed a given Filter
		/// during the last search. The property is readonly because a node
		/// cannot decide for itself, but only is told what is true when
		/// searches are run against it.
		/// </summary>
		public bool PassedFilter
		{
			// A negative index means the last filter rejected the node. The default -1 means a
			// node never indexed does not pass, while index 0 passes.
			get { return 0 <= mCachedListIndex; }
		}
		/// <summary>
		/// Cached index deciding where in a DataSource this node appears to be located.
		/// For instance the DataTraversal should label each node with their
		/// zero based index number in the master list to assist with creating
		/// an O(1) cost to access the Parent of the node.
		/// </summary>
		private int mCachedListIndex = -1;
		
		#endregion //Caching Field & Accessors
		#region Drag-n-Drop Operational Accessors
		
		public enum PickState
		{
			/// <summary>
			/// This TraversalNode is eligible to be picked into a collection of VizItems.
			/// </summary>
			PickOk = 0,
			/// <summary>
			/// Do not pick this node, or select it into all candidiate results.
			/// </summary>
			PickNo = 1,
			/// <summary>
			/// Do not check this node, there is no sepcific result here.
			/// </summary>
			None = 2
		}
		/// <summary>
		/// Returns PickState.PickOk to merge into the picked list, or
		/// PickNo to drop the candidate result.
		/// </summary>
		public virtual TraversalNode.PickState GetPickState()
		{
			// None is neither accept nor reject, and inheritors override it to take part in
			// picking.
			return TraversalNode.PickState.None;
		}
		/// <summary>
		/// Called after the node is picked and added to the picked list.
		/// The base base implementation always returns false, so all TraversalNode
		/// inheritors should check the implementation for returning a valid
		/// result.
		/// </summary>
		/// <remarks>
		/// Generally this method is used to query a node to see if it contains
		/// a child node that it should immediately decide to pick. The intent
		/// of this method is to make it easy for TopLevel TraversalRootNodes to
		/// pick their parented child and attach it to them in the GUI/Domain.
		/// </remarks>
		public virtual bool OnPicked()
		{
			// The base node never picks a child for itself.
			return false;
		}

		#endregion //Drag-n-Drop Operational Accessors
		#region Almost Members
		
		/// <summary>
		/// Method called when TraversalChanged is to ALWAYS be raised.
		/// </summary>
		protected virtual void OnTraversalChanged()
		{
			DelegateCaller.Call(TraversalChanged, this, EventArgs.Empty);
		}
		/// <summary>
		/// Method called when NodePropertyChanged is to ALWAYS be raised.
		/// </summary>
		protected virtual void OnNodePropertyChanged()
		{
			DelegateCaller.Call(NodePropertyChanged, this, EventArgs.Empty);
		}

		/// <summary>
		/// Called by the destructor and the local Dispose function.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			// References are dropped before the flag is set, so subscribers are gone by the time
			// IsDisposed reads true.
			DropReferences();
			mDisposed = true;
			
			// Inform the CLR that this object doesn't need its own memory
			// cleaned up.
			GC.SuppressFinalize(this);
		}

		#endregion //Almost Members
		#region Fields
		
		/// <summary>
		/// Readonly, so the list that Children hands out stays the same instance for the node's
		/// lifetime.
		/// </summary>
		private readonly List<TraversalNode> mChildList = new List<TraversalNode>();
		private bool mDisposed = false;
		private TraversalNode mParentNode;
		
		#endregion //Fields
	}
}
