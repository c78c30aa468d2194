using System;
using System.ComponentModel;

namespace ExplorerFramework
{
	/// <summary>
	/// A predicate for evaluation less than or equal to relational comparisons.
	/// </summary>
	public class PropertyLessThanOrEqualPredicate : PropertyComparePredicate
	{
		public PropertyLessThanOrEqualPredicate(PropertyDescriptor property, PropertyDescriptor key) : base(property, key)
		{}
		public PropertyLessThanOrEqualPredicate(PropertyDescriptor property, IComparable key) : base(property, key)
		{}
		protected override bool CheckCompare(int compareResult)
		{
			// Passes when the value ranks at or below the key. It also passes a null value against
			// a null key.
			return 0 >= compareResult;
		}
	}
}
