using System;
using System.ComponentModel;

namespace ExplorerFramework
{
	/// <summary>
	/// A specialized PropertyPredicate, that tests equality of a property
	/// at a specific node.
	/// </summary>
	public class PropertyEqualPredicate : PropertyPredicate
	{
		public PropertyEqualPredicate(PropertyDescriptor property, PropertyDescriptor key) : base(property, key)
		{}
		public PropertyEqualPredicate(PropertyDescriptor property, object key) : base(property, key)
		{}
		protected override bool DoEvaluate(object value)
		{
			if (KeyValue != null)
			{
				// KeyValue's Equals decides, so types must agree: a boxed int 1 does not equal a
				// boxed long 1.
				return KeyValue.Equals(value);
			}
			
			// A null key matches only a null value.
			return value == null;
		}
	}
}
