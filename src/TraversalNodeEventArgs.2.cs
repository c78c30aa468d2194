using System;
using System.Windows.Forms;

namespace ExplorerFramework
{
	/// <summary>
	/// A standard EventArgs class for handling sending TraversalNodes and
	/// IDataObjects within an EventArgs object.
	/// </summary>
	public class TraversalNodeEventArgs : EventArgs
	{
		#region Constructor
		
		/// <summary>
		/// Initializing constructor that takes in a TraversalNode and an
		/// IDataObject.
		/// </summary>
		/// <param name="node">
		/// The TraversalNode to add to this EventArgs object.
		/// </param>
		/// <param name="data">
		/// The IDataObject to add to this EventArgs object.
		/// </param>
		public TraversalNodeEventArgs(TraversalNode node, IDataObject data)
		{
			// Node can be reassigned later through its property, but Data is fixed here for the
			// lifetime of the object.
			Node = node;
			mData = data;
		}
		
		#endregion //Constructor
		#region Properties
		
		/// <summary>
		/// The TraversalNode label with this EventArgs object.
		/// </summary>
		public TraversalNode Node
		{
			get { return mNode; }
			set { mNode = value; }
		}
		/// <summary>
		/// Readonly accessor to the IDataObject this EventArgs object is
		/// labeled with. This field should not change during the lifetime of this
		/// object, and is used to avoid side affects by altering an EventArgs objects
		/// data while enumerating over event handlers.
		/// </summary>
		public IDataObject Data
		{
			get { return mData; }
		}
		
		#endregion //Properties
		#region Fields
		
		private TraversalNode mNode;
		/// <summary>
		/// Readonly only fixes which IDataObject is held. Its contents can still be changed through
		/// the object itself.
		/// </summary>
		private readonly IDataObject mData;
	
		#endregion //Fields
	}
}
