/*
 * Keeps lists of comparison predicates in one dictionary keyed either by a Type or by a
 * PropertyDescriptor, so callers can ask which comparisons apply to a property's type or to one
 * specific property. The static constructor builds the shared GeneralRegistry and fills it with
 * defaults for strings, booleans, the listed numeric types and Color. Register creates a key's
 * list on first use and appends to it. Unregister removes items and drops the key once its list is
 * empty, so a lookup returns null rather than an empty list for a key with nothing registered.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ExplorerFramework
{
	public class ComparisonRegistry
	{
		#region Fields
		/// <summary>
		/// Each of these types gets the same decimal-based comparison set in
		/// RegisterDefaultComparisons. Numeric types absent from this array get no numeric
		/// comparisons by default.
		/// </summary>
		private static readonly Type[] sNumericTypes = new Type[] { typeof(int), typeof(float), typeof(long), typeof(double), typeof(decimal), typeof(short), typeof(byte), typeof(uint), typeof(ulong) };

		/// <summary>
		/// Type keys and PropertyDescriptor keys share this dictionary, and lookups rely on each
		/// key object's own equality.
		/// </summary>
		private Dictionary<object, List<IComparisonPredicate>> Registry { get; set; }
		#endregion //Fields

		#region Constructors
		/// <summary>
		/// Protected, so outside code reaches a registry through GeneralRegistry or through a
		/// subclass.
		/// </summary>
		protected ComparisonRegistry()
		{
			Registry = new Dictionary<object, List<IComparisonPredicate>>();
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the general registry for the comparison predicates.
		/// </summary>
		public static ComparisonRegistry GeneralRegistry
		{
			get;
			private set;
		}

		/// <summary>
		/// Runs once before the class is first used, so GeneralRegistry already holds the defaults
		/// when anyone reads it.
		/// </summary>
		static ComparisonRegistry()
		{
			GeneralRegistry = new ComparisonRegistry();
			GeneralRegistry.RegisterDefaultComparisons();
		}

		/// <summary>
		/// Returns the list of known numeric types.
		/// </summary>
		public static Type[] NumericTypes
		{
			get
			{
				return sNumericTypes;
			}
		}

		#endregion //Properties

		#region Methods

		/// <summary>
		/// Registers a comparison predicate the given type.
		/// </summary>
		/// <param name="propertyType"></param>
		/// <param name="comparison"></param>
		public void Register(Type propertyType, IComparisonPredicate comparison)
		{
			var list = CreateList(propertyType);
			// Duplicates are not checked. Registering the same predicate twice adds it twice, and
			// one Unregister call removes only the first copy.
			list.Add(comparison);
		}

		/// <summary>
		/// Registers a number of comparison predicates the given type.
		/// </summary>
		/// <param name="propertyType"></param>
		/// <param name="comparisons"></param>
		public void Register(Type propertyType, IEnumerable<IComparisonPredicate> comparisons)
		{
			var list = CreateList(propertyType);
			list.AddRange(comparisons);
		}

		/// <summary>
		/// Registers a comparison predicate for the given property.
		/// </summary>
		/// <param name="property"></param>
		/// <param name="comparison"></param>
		public void Register(PropertyDescriptor property, IComparisonPredicate comparison)
		{
			var list = CreateList(property);
			list.Add(comparison);
		}

		/// <summary>
		/// Registers a number of comparison predicates for the given property.
		/// </summary>
		/// <param name="property"></param>
		/// <param name="comparisons"></param>
		public void Register(PropertyDescriptor property, IEnumerable<IComparisonPredicate> comparisons)
		{
			var list = CreateList(property);
			list.AddRange(comparisons);
		}

		/// <summary>
		/// Unregisters a comparison predicate for the given type.
		/// </summary>
		/// <param name="propertyType"></param>
		/// <param name="comparison"></param>
		public void Unregister(Type propertyType, IComparisonPredicate comparison)
		{
			List<IComparisonPredicate> list = null;
			// Unregistering from a key that has no entry does nothing.
			if (Registry.TryGetValue(propertyType, out list))
			{
				list.Remove(comparison);
				// Dropping the emptied list makes GetComparisons return null again for this key,
				// as if it had never been registered.
				if (list.Count == 0)
				{
					Registry.Remove(propertyType);
				}
			}
		}

		/// <summary>
		/// Unregisters a group of comparison predicates for the given type.
		/// </summary>
		/// <param name="propertyType"></param>
		/// <param name="comparisons"></param>
		public void Unregister(Type propertyType, IEnumerable<IComparisonPredicate> comparisons)
		{
			List<IComparisonPredicate> list = null;
			if (Registry.TryGetValue(propertyType, out list))
			{
				foreach (var comparison in comparisons)
				{
					list.Remove(comparison);
				}
				if (list.Count == 0)
				{
					Registry.Remove(propertyType);
				}
			}
		}

		/// <summary>
		/// Unregisters a comparison predicate for the given property.
		/// </summary>
		/// <param name="property"></param>
		/// <param name="comparison"></param>
		public void Unregister(PropertyDescriptor property, IComparisonPredicate comparison)
		{
			List<IComparisonPredicate> list = null;
			if (Registry.TryGetValue(property, out list))
			{
				list.Remove(comparison);
				if (list.Count == 0)
				{
					Registry.Remove(property);
				}
			}
		}

		/// <summary>
		/// Unregisters a group of comparison predicates for the given property.
		/// </summary>
		/// <param name="property"></param>
		/// <param name="comparisons"></param>
		public void Unregister(PropertyDescriptor property, IEnumerable<IComparisonPredicate> comparisons)
		{
			List<IComparisonPredicate> list = null;
			if (Registry.TryGetValue(property, out list))
			{
				foreach (var comparison in comparisons)
				{
					list.Remove(comparison);
				}
				if (list.Count == 0)
				{
					Registry.Remove(property);
				}
			}
		}

		/// <summary>
		/// Retrieves all comparison predicates for the given type.
		/// </summary>
		/// <param name="propertyType"></param>
		/// <returns></returns>
		public IEnumerable<IComparisonPredicate> GetComparisons(Type propertyType)
		{
			List<IComparisonPredicate> comparisons = null;
			Registry.TryGetValue(propertyType, out comparisons);

			// Returns the live stored list, not a copy, or null when the type has no entry, so
			// callers must check for null before enumerating.
			return comparisons;
		}

		/// <summary>
		/// Retrieves all the comparison predicates for the given property.
		/// </summary>
		/// <param name="property"></param>
		/// <returns></returns>
		public IEnumerable<IComparisonPredicate> GetComparisons(PropertyDescriptor property)
		{
			List<IComparisonPredicate> comparisons = null;
			// There is no fallback to the property's type: a property with no entry of its own
			// yields null even when its type has comparisons.
			Registry.TryGetValue(property, out comparisons);

			return comparisons;
		}
		#endregion //Methods

		#region Private Utility Methods

		protected void RegisterDefaultComparisons()
		{
			Register(typeof(string), new IComparisonPredicate[]
			{
				new StringContainsComparison(),
				new StringDoesNotContainComparison(),
				new StringIsComparison(),
				new StringIsNotComparison(),
				new StringStartsWithComparison(),
				new StringEndsWithComparison()
			});

			Register(typeof(bool), new IComparisonPredicate[]
			{
				new BooleanTrueComparison(),
				new BooleanFalseComparison()
			});

			// One array serves all numeric types. AddRange copies its references into each type's
			// own list, so the lists are separate but the predicate instances are shared.
			var numericComparisons = new IComparisonPredicate[]
			{
				new DecimalIsComparison(),
				new DecimalIsNotComparison(),
				new DecimalIsGreaterThanComparison(),
				new DecimalIsGreaterThanOrEqualComparison(),
				new DecimalIsLessThanComparison(),
				new DecimalIsLessThanOrEqualComparison(),
				new DecimalInRangeComparison()
			};

			foreach (Type type in NumericTypes)
			{
				Register(type, numericComparisons);
			}

			Register(typeof(System.Drawing.Color), new IComparisonPredicate[]
			{
				new ColorMatchComparison(),
				new ColorDoesNotMatchComparison()
			});
		}

		/// <summary>
		/// Get-or-add: returns the existing list for the key, or stores and returns a new empty
		/// one, so the Register overloads never check for the key themselves.
		/// </summary>
		private List<IComparisonPredicate> CreateList(object key)
		{
			List<IComparisonPredicate> comparisons = null;

			if (!Registry.TryGetValue(key, out comparisons))
			{
				comparisons = new List<IComparisonPredicate>();
				Registry[key] = comparisons;
			}

			return comparisons;
		}
		#endregion //Private Utility Methods
	}
}
