using System.ComponentModel;
using System.Text.RegularExpressions;

namespace ExplorerFramework
{
	/// <summary>
	/// A Regular Expression based predicate that works to evaluate property
	/// values by matching them with a generic regular expression (System Regex),
	/// and then evaluating this value to see if the property's value matches.
	/// </summary>
	public class PropertyRegexPredicate : PropertyPredicate
	{
		public PropertyRegexPredicate(PropertyDescriptor property, Regex key) : base(property, key)
		{}
		protected override bool DoEvaluate(object value)
		{
			// Simple Test if the Key is set to an existing pattern processor.
			Regex pattern = KeyValue as Regex;
			// A null value fails against a set pattern. A null pattern matches only a null value.
			if (pattern != null && value != null)
			{
				// IsMatch is unanchored, so pattern "a" matches "cat" unless the pattern itself
				// anchors.
				return pattern.IsMatch(value.ToString());
			}
			
			// If this is reached then either the Key PropertyDecriptor returned a null value,
			// or the existing property itself returned a null value. Either way if both
			// the KeyValue and the current Property's value are null then return true.
			return KeyValue == null && value == null;
		}
	}
}
