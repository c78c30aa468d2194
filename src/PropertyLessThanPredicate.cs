/*
 * Passes a node only when its property value compares below the key, taking the sign of
 * IComparable.CompareTo from PropertyComparePredicate.
 */
using System;
using System.ComponentModel;

namespace ExplorerFramework
{
	/// <summary>
	/// A predicate for evaluation less than relational comparisons.
	/// </summary>
	public class PropertyLessThanPredicate : PropertyComparePredicate
	{
		public PropertyLessThanPredicate(PropertyDescriptor property, PropertyDescriptor key) : base(property, key)
		{}
		public PropertyLessThanPredicate(PropertyDescriptor property, IComparable key)
			: base(property, key)
		{}
		protected override bool CheckCompare(int compareResult)
		{
			// Zero is rejected, so equal values and a null property value never pass.
			return 0 > compareResult;
		}
	}
}
