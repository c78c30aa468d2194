namespace ExplorerFramework
{
	/// <summary>
	/// Specifies the behaviour of a named filter text.
	/// </summary>
	public enum FindStyle
	{
		/// <summary>
		/// Strict equivalancy tests.
		/// </summary>
		Strict = 0,
		/// <summary>
		/// Regular expression equivalancy tests.
		/// </summary>
		RegularExpressions = 1,
		/// <summary>
		/// ** wildcard expression equivalancy tests.
		/// </summary>
		Wildcards = 2
	}
}
