using System;
using System.ComponentModel;

namespace ExplorerFramework
{
	/// <summary>
	/// A specialized inheritor of the PropertyPredicate. This predicate is
	/// used to compare the actual evaluation of a the PropertyDescriptor's
	/// return value to the specified key value using the inheritors
	/// CheckCompare method.
	/// </summary>
	public abstract class PropertyComparePredicate : PropertyPredicate
	{
		public PropertyComparePredicate(PropertyDescriptor property, PropertyDescriptor key) : base(property, key)
		{}
		public PropertyComparePredicate(PropertyDescriptor property, IComparable key) : base(property, key)
		{}
		protected override bool DoEvaluate(object value)
		{
			// Test for existing handling first.
			if (value != null)
			{
				// value must implement IComparable or the cast throws. The sign is value relative
				// to key: value 5 and key 3 give a positive result.
				int compareResult = ((IComparable)value).CompareTo(KeyValue);
				return CheckCompare(compareResult);
			}
			
			// Value was null so return true if key value is null as well, additionally
			// the evalution should return true if the values are considered equal
			// through the specialized CheckCompare method.
			return KeyValue == null && CheckCompare(0);
		}
		/// <summary>
		/// Receives the sign of value compared with key. A null value with a null key is passed as
		/// 0.
		/// </summary>
		protected abstract bool CheckCompare(int compareResult);
	}
}
