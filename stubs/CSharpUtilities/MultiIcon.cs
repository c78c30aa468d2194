/*
 * Stand-in for the maker's utility library: the icon type that IconPropertyReader returns. Nothing
 * in this library calls a member of it.
 */
namespace CSharpUtilities
{
	public class MultiIcon
	{
	}
}
