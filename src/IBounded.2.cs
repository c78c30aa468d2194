namespace ExplorerFramework
{
	/// <summary>
	/// An interface defining the minimum field needs to use range based filtering.
	/// </summary>
	public interface IBounded
	{
		/// <summary>
		/// Returns the minimum bound for the supplied node.
		/// </summary>
		object GetMinimumBound(TraversalNode node);
		/// <summary>
		/// Returns the maximum bound for the supplied node.
		/// </summary>
		object GetMaximumBound(TraversalNode node);
	}
}
