namespace ExplorerFramework
{
  /// <summary>
  /// How the Text parameter in the call to ExplorerControl.Match is interpreted.
  /// </summary>
  public enum FindStyle
  {
    /// <summary>
    /// Equal
    /// </summary>
    Strict,

    /// <summary>
    /// Regular Expressions
    /// </summary>
    RegularExpressions,

    /// <summary>
    /// Wildcards
    /// </summary>
    Wildcards,
  }
}
