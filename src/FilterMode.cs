/*
 * Declares two filter modes, PassAll and PassAny; the default value is PassAll.
 */
using ExplorerFramework;

namespace ExplorerFramework
{
  public enum FilterMode
  {
    PassAll,
    PassAny,
  }
}
