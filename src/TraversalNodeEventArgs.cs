/*
 * Carries a node and the Windows Forms data object involved in a data operation. The node can be
 * replaced later, but the data cannot.
 */
using System;
using System.Windows.Forms;

namespace ExplorerFramework
{
  /// <summary>
  /// Base class for parameters to DataOperation methods
  /// </summary>
  public class TraversalNodeEventArgs : EventArgs
  {
    /// <summary>
    /// Create a new event args object and assign all parameters
    /// </summary>
    /// <param name="node">TraversalNode</param>
    /// <param name="data">The data being dropped</param>
    public TraversalNodeEventArgs(TraversalNode node, IDataObject data)
    {
      // Assigns through the Node setter. Either argument may be null, since the constructor checks
      // neither.
      Node = node;
      mData = data;
    }

    #region Public Members
    /// <summary>
    /// The TraversalNode being queried
    /// </summary>
    public TraversalNode Node
    {
			get { return mNode; }
			set { mNode = value; }
    }

    /// <summary>
    /// The data being dropped
    /// </summary>
    public IDataObject Data
    {
      // There is no setter, so only the constructor fixes the data.
      get { return mData; }
    }
    #endregion

    #region Private Members
		private TraversalNode mNode;
    private IDataObject mData;
    #endregion
  }
}
