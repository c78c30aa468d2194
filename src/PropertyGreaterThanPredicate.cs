/*
 * Passes a node only when its property value compares above the key, taking the sign of
 * IComparable.CompareTo from PropertyComparePredicate.
 */
using System;
using System.ComponentModel;

namespace ExplorerFramework
{
	/// <summary>
	/// A predicate for evaluation greater than relational comparisons.
	/// </summary>
	public class PropertyGreaterThanPredicate : PropertyComparePredicate
	{
		public PropertyGreaterThanPredicate(PropertyDescriptor property, PropertyDescriptor key) : base(property, key)
		{}
		public PropertyGreaterThanPredicate(PropertyDescriptor property, IComparable key)
			: base(property, key)
		{}
		protected override bool CheckCompare(int compareResult)
		{
			// Zero is rejected, so equal values and a null property value never pass.
			return 0 < compareResult;
		}
	}
}
