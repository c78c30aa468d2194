/*
 * Declares one lookup that returns a MultiIcon for a given node.
 */
using ExplorerFramework;
using CSharpUtilities;


namespace ExplorerFramework
{
  public interface IconPropertyReader
  {
    MultiIcon GetIcon(TraversalNode node);
  }
}
