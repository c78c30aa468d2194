using System;
using System.ComponentModel;

namespace ExplorerFramework
{
	/// <summary>
	/// A predicate for evaluation greater than or equal to relational comparisons.
	/// </summary>
	public class PropertyGreaterThanOrEqualPredicate : PropertyComparePredicate
	{
		public PropertyGreaterThanOrEqualPredicate(PropertyDescriptor property, IComparable key)
			: base(property, key)
		{}
		public PropertyGreaterThanOrEqualPredicate(PropertyDescriptor property, PropertyDescriptor key) : base(property, key)
		{}
		protected override bool CheckCompare(int compareResult)
		{
			// Passes when the value ranks at or above the key. It also passes a null value against
			// a null key.
			return 0 <= compareResult;
		}
	}
}
