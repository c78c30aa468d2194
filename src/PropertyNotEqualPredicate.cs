using System;
using System.ComponentModel;

namespace ExplorerFramework
{
	/// <summary>
	/// A predicate that tests to see if a property on a given TraversalNode is
	/// not equal to the specified key.
	/// </summary>
	public class PropertyNotEqualPredicate : PropertyPredicate
	{
		public PropertyNotEqualPredicate(PropertyDescriptor property, PropertyDescriptor key) : base(property, key)
		{}
		public PropertyNotEqualPredicate(PropertyDescriptor property, object key) : base(property, key)
		{}
		protected override bool DoEvaluate(object value)
		{
			if (KeyValue != null)
			{
				// This is the exact negation of PropertyEqualPredicate for the same key and value.
				return !KeyValue.Equals(value);
			}
			
			return value != null;
		}
	}
}
