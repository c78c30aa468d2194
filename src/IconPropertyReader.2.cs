using CSharpUtilities;

namespace ExplorerFramework
{
	/// <summary>
	/// Abstract definition of a class that can read a TraversalNode and
	/// then produce the appropriate MultiIcon back from the TraversalNode
	/// that describes the correct iconic image to attach to this node's
	/// instanced data.
	/// </summary>
	public interface IconPropertyReader
	{
		/// <summary>
		/// Called per node to choose the icon matching that node's data.
		/// </summary>
		MultiIcon GetIcon(TraversalNode node);
	}
}
