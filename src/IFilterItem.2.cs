using System.ComponentModel;

namespace ExplorerFramework
{
	/// <summary>
	/// An attribute that will be visible on the information pane to filter nodes.
	/// </summary>
	public interface IFilterItem : INotifyPropertyChanged
	{
		/// <summary>
		/// Get or Set if this filter is currently active or not.
		/// </summary>
		bool Enabled { get; set; }

		/// <summary>
		/// Run the filter for a single node, returning true indicates inclusion this this query, whereas false indicates rejection.
		/// </summary>
		bool Filter(TraversalNode node);
	}
}
