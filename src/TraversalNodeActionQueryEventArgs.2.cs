using System;
using System.Windows.Forms;

namespace ExplorerFramework
{
	/// <summary>
	/// Specific EventArgs for handling Query events, where each event is queried
	/// by one/many listeners to determine if an action is valid for the specified
	/// node and data.
	/// </summary>
	public class TraversalNodeActionQueryEventArgs : TraversalNodeEventArgs
	{
		#region Constructor
		
		/// <summary>
		/// Initializing constructor that takes in a node and a data object.
		/// These two values can be used by listeners to determine if a certain
		/// action can be used to drop the IDataObject onto the TraversalNode.
		/// </summary>
		/// <param name="node">
		/// The TraversalNode that is being dropped onto.
		/// </param>
		/// <param name="data">
		/// The data that is being dropped onto the TraversalNode.
		/// </param>
		public TraversalNodeActionQueryEventArgs(TraversalNode node, IDataObject data)
			: base(node, data)
		{}
		
		#endregion //Constructor
		#region Properties
		
		/// <summary>
		/// Set by a listener to indicate whether the action is valid for the
		/// node and data. Defaults to false.
		/// </summary>
		public bool ActionIsValid
		{
			get { return mActionIsValid; }
			set { mActionIsValid = value; }
		}
		
		#endregion //Properties
		#region Fields

		/// <summary>
		/// Stays false unless a listener sets it. Every listener sees this same instance, so
		/// whichever listener writes last decides the result.
		/// </summary>
		private bool mActionIsValid;
		
		#endregion //Fields
	}
}
