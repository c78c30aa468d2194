namespace ExplorerFramework
{
	/// <summary>
	/// An interface that will allow the PropertyComparisonDialog to get a valid
	/// list of custom delegates that should be shown. If more than one call of
	/// this for the same DisplayName is found, then the later call to
	/// FilterPopulator.RegisterComparison will overwrite the previous last
	/// setting for this object.
	/// </summary>
	public interface IComparisonPredicate
	{
		/// <summary>
		/// This delegate is called to test two arguments against each other.
		/// It should return true if the comparison is true and false otherwise.
		/// </summary>
		bool Evaluate(object x, object y);
		
		/// <summary>
		/// Label this comparison with as specific a display name as possible.
		/// </summary>
		string DisplayName { get; }
	}
}
