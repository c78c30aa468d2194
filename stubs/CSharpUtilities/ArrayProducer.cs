/*
 * Stand-in for the maker's utility library: copies any enumerable into a typed array, in order.
 */
using System.Collections;
using System.Linq;

namespace CSharpUtilities
{
	public static class ArrayProducer
	{
		public static T[] ToArray<T>(IEnumerable items)
		{
			return items.Cast<T>().ToArray();
		}
	}
}
