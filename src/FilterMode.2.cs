namespace ExplorerFramework
{
	/// <summary>
	/// Extremely simple enumeration that will be used to deicde how to process
	/// internal filters when more than 1 filter item is availible to the
	/// destination GUI.
	/// </summary>
	public enum FilterMode
	{
		/// <summary>
		/// All filters and ranges must pass an inbound node to continue being
		/// a valid option for evaluation.
		/// </summary>
		PassAll = 0,
		/// <summary>
		/// Any filter must pass for a given TraversalNode to continue being a
		/// valid option for further evaluation.
		/// </summary>
		PassAny = 1
	}
}
