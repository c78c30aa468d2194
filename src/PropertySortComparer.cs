using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ExplorerFramework
{
	/// <summary>
	/// A private sorting utility class, that is specialized to work with
	/// TraversalNodes and a list of its property values to sort by.
	/// </summary>
	internal class PropertySortComparer : IComparer<TraversalNode>
	{
		#region Constructor
		
		public PropertySortComparer(ListSortDescriptionCollection sortSpecification)
        {
            mSortSpecification = sortSpecification;
        }
		
		#endregion //Constructor
		#region IComparer<TraversalNode> Implementation
		
		public int Compare(TraversalNode lhs, TraversalNode rhs)
		{
			// Without a specification every pair compares equal, and the order is left to the sort
			// algorithm.
			if (mSortSpecification == null)
			{
				return 0;
			}

			// Descriptions apply in order. The first non-zero result decides, and later
			// descriptions only break ties.
			foreach (ListSortDescription sorter in mSortSpecification)
			{
				object lhsPropertyValue = sorter.PropertyDescriptor.GetValue(lhs);
				object rhsPropertyValue = sorter.PropertyDescriptor.GetValue(rhs);

				IComparable comparisonTarget = lhsPropertyValue as IComparable;
				IComparable reverseTarget = rhsPropertyValue as IComparable;

				// A key whose values are both null or not IComparable is skipped, as if the two
				// values were equal. When only the rhs value is IComparable, it is compared the
				// other way round and the sign flipped, so a null sorts first on either side.
				if (comparisonTarget != null || reverseTarget != null)
				{
					int outcome = comparisonTarget != null
						? comparisonTarget.CompareTo(rhsPropertyValue)
						: -reverseTarget.CompareTo(lhsPropertyValue);

					if (outcome != 0 && sorter.SortDirection.Equals(ListSortDirection.Ascending))
					{
						return outcome;
					}

					if (outcome != 0 && sorter.SortDirection.Equals(ListSortDirection.Descending))
					{
						// Descending flips the sign, so an outcome of 1 becomes -1.
						return -outcome;
					}
				}
			}

			return 0;
		}
		
		#endregion //IComparer<TraversalNode> Implementation
		#region Fields
		
		private readonly ListSortDescriptionCollection mSortSpecification;

		#endregion //Fields
	}
}
