/*
 * Adds a settable validity flag to the node-and-data event arguments, so that handlers can report
 * whether a proposed action on the node is acceptable.
 */
using System.Windows.Forms;

namespace ExplorerFramework
{
  public class TraversalNodeActionQueryEventArgs : TraversalNodeEventArgs
  {
    /// <summary>
    /// Create a new event args object and assign all parameters
    /// </summary>
    /// <param name="node">TraversalNode</param>
    /// <param name="data">The data being dropped</param>
    public TraversalNodeActionQueryEventArgs(TraversalNode node, IDataObject data)
      : base(node, data)
    {
    }

    #region Public Members
    /// <summary>
    /// Did this action succeed?
    /// </summary>
    public bool ActionIsValid
    {
      get { return mActionIsValid; }
      set { mActionIsValid = value; }
    }
    #endregion

    #region Private Members
    /// <summary>
    /// Defaults to false, so the action stays invalid unless some handler sets the flag to true.
    /// </summary>
    private bool mActionIsValid;
    #endregion
  }
}
