namespace ExplorerFramework
{
	/// <summary>
	/// Abstract class that allows for inheritors to be Commands known to one TraversalNode.
	/// </summary>
	public abstract class NodeCommand : Command
	{
		#region Members
		
		/// <summary>
		/// An abstract accessor to the locally set TraversalNode.
		/// </summary>
		public abstract TraversalNode Node { get; set; }

		#endregion //Members
	}
}
