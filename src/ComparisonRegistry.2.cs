/*
 * Keeps lists of comparison predicates keyed either by a property type or by a specific
 * PropertyDescriptor, both in one dictionary. The static constructor builds GeneralRegistry and
 * fills it with defaults for string, bool, the numeric types and Color. Register calls go through
 * CreateList, which creates a list on first use. Unregister drops a key once its list is empty, so
 * GetComparisons returns null for keys with no comparisons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using ExplorerFramework.Standard;
using CSharpUtilities;

namespace ExplorerFramework
{
	public class ComparisonRegistry
	{
		#region Class Methods
		/// <summary>
		/// Assigned once, by the static constructor, which also fills it with the default
		/// comparisons.
		/// </summary>
		public static ComparisonRegistry GeneralRegistry { get; private set; }
		#endregion

		#region Instance Methods
		public void Register(Type propertyType, IComparisonPredicate comparison)
		{
			// List.Add does not check for duplicates, so registering the same comparison twice
			// stores it twice.
			var list = CreateList(propertyType);
			list.Add(comparison);
		}

		public void Register(Type propertyType, IEnumerable<IComparisonPredicate> comparisons)
		{
			var list = CreateList(propertyType);
			list.AddRange(comparisons);
		}

		public void Register(PropertyDescriptor property, IComparisonPredicate comparison)
		{
			var list = CreateList(property);
			list.Add(comparison);
		}

		public void Register(PropertyDescriptor property, IEnumerable<IComparisonPredicate> comparisons)
		{
			var list = CreateList(property);
			list.AddRange(comparisons);
		}


		public void Unregister(Type propertyType, IComparisonPredicate comparison)
		{
			List<IComparisonPredicate> matched = null;
			// Unregistering from a key that has no entry does nothing.
			if (!Registry.TryGetValue(propertyType, out matched)) return;
			// List.Remove uses Equals. For StatelessComparisonPredicate that means type equality,
			// so a new instance of the same class removes the registered instance.
			matched.Remove(comparison);
			// The emptied key is removed, so GetComparisons returns null for it rather than an
			// empty list.
			if (matched.Count == 0)
			{
				Registry.Remove(propertyType);
			}
		}

		public void Unregister(Type propertyType, IEnumerable<IComparisonPredicate> comparisons)
		{
			List<IComparisonPredicate> matched = null;
			if (!Registry.TryGetValue(propertyType, out matched)) return;
			// Each call to Remove takes out at most one occurrence, so a comparison registered
			// twice stays once.
			foreach (var comparison in comparisons)
			{
				matched.Remove(comparison);
			}
			if (matched.Count == 0)
			{
				Registry.Remove(propertyType);
			}
		}

		public void Unregister(PropertyDescriptor property, IComparisonPredicate comparison)
		{
			List<IComparisonPredicate> matched = null;
			if (!Registry.TryGetValue(property, out matched)) return;
			matched.Remove(comparison);
			if (matched.Count == 0)
			{
				Registry.Remove(property);
			}
		}

		public void Unregister(PropertyDescriptor property, IEnumerable<IComparisonPredicate> comparisons)
		{
			List<IComparisonPredicate> matched = null;
			if (!Registry.TryGetValue(property, out matched)) return;
			foreach (var comparison in comparisons)
			{
				matched.Remove(comparison);
			}
			if (matched.Count == 0)
			{
				Registry.Remove(property);
			}
		}
		#endregion

		#region Static Members

		/// <summary>
		/// These nine types all get the same numeric comparisons in RegisterDefaultComparisons.
		/// </summary>
		private static readonly Type[] sNumericTypes = new[] { typeof(int), typeof(float), typeof(long), typeof(double), typeof(decimal), typeof(short), typeof(byte), typeof(uint), typeof(ulong) };
		public static Type[] NumericTypes
		{
			// Returns the same array instance on every call.
			get { return sNumericTypes; }
		}

		#endregion

		/// <summary>
		/// The key is typed as object so that Type keys and PropertyDescriptor keys can share one
		/// dictionary.
		/// </summary>
		private Dictionary<object, List<IComparisonPredicate>> Registry { get; set; }

		/// <summary>
		/// The constructor is protected, so outside code obtains a registry through GeneralRegistry
		/// or a subclass.
		/// </summary>
		protected ComparisonRegistry()
		{
			Registry = new Dictionary<object, List<IComparisonPredicate>>();
		}

		/// <summary>
		/// Runs before any static member is first used, so GeneralRegistry is already populated
		/// when it is read.
		/// </summary>
		static ComparisonRegistry()
		{
		    GeneralRegistry = new ComparisonRegistry();
		    GeneralRegistry.RegisterDefaultComparisons();
		}

		protected void RegisterDefaultComparisons()
		{
		    Register(typeof(string), new List<IComparisonPredicate>(new IComparisonPredicate[]
		                                                                {
		                                                                    new StringContainsComparison(),
		                                                                    new StringDoesNotContainComparison(),
		                                                                    new StringIsComparison(),
		                                                                    new StringIsNotComparison(),
		                                                                    new StringStartsWithComparison(),
		                                                                    new StringEndsWithComparison()
		                                                                }));
		    Register(typeof(bool), new List<IComparisonPredicate>(new IComparisonPredicate[] {new BooleanTrueComparison(), new BooleanFalseComparison()}));

		    // One list is built here. AddRange copies its elements into a separate list for each
		    // numeric type, so unregistering from int leaves double unchanged, although the
		    // predicate instances are shared.
		    var numericComparisons = new List<IComparisonPredicate>(new IComparisonPredicate[]
		                                                                {
		                                                                    new DecimalIsComparison(),
		                                                                    new DecimalIsNotComparison(),
		                                                                    new DecimalIsGreaterThanComparison(),
		                                                                    new DecimalIsGreaterThanOrEqualComparison(),
		                                                                    new DecimalIsLessThanComparison(),
		                                                                    new DecimalIsLessThanOrEqualComparison(),
		                                                                    new DecimalInRangeComparison()
		                                                                });
		    foreach (var type in NumericTypes)
		        Register(type, numericComparisons);

		    Register(typeof(Color), new List<IComparisonPredicate>(new IComparisonPredicate[] {new ColorMatchComparison(), new ColorDoesNotMatchComparison()}));
		}

		/// <summary>
		/// Gets the list for the key, or creates and stores an empty list, so every Register
		/// overload can append without checking.
		/// </summary>
		private List<IComparisonPredicate> CreateList(object key)
		{
		    List<IComparisonPredicate> list = null;
			if (!Registry.TryGetValue(key, out list))
			{
				list = new List<IComparisonPredicate>();
				Registry[key] = list;
			}
		    return list;
		}

		#region Application Logic

		#region Read Methods

		/// <summary>
		/// The lookup is an exact key match and returns null when the key is absent. For example,
		/// typeof(int?) finds nothing even though int is registered. The list returned is the
		/// stored one.
		/// </summary>
		public IEnumerable<IComparisonPredicate> GetComparisons(Type propertyType)
		{
		    List<IComparisonPredicate> list = null;
			Registry.TryGetValue(propertyType, out list);
		    return list;
		}

		/// <summary>
		/// Returns null unless comparisons were registered for this exact descriptor key. The
		/// type-based lists are not consulted as a fallback.
		/// </summary>
		public IEnumerable<IComparisonPredicate> GetComparisons(PropertyDescriptor property)
		{
		    List<IComparisonPredicate> list = null;
            Registry.TryGetValue(property, out list);
		    return list;
		}
		#endregion
		#endregion
	}
}
