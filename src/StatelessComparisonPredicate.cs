/*
 * Base class for comparisons that carry no instance data. Equality is by runtime type, so any two
 * instances of the same comparison class are equal and hash alike. This is what lets registry
 * removal and lookups treat separate instances as the same comparison.
 */
using System.ComponentModel;

namespace ExplorerFramework
{
    public abstract class StatelessComparisonPredicate : IComparisonPredicate
    {
        public abstract bool Evaluate(object x, object y);
        public abstract string DisplayName
        {
            get;
        }

        public override bool Equals(object obj)
        {
            // A null or an instance of a different class is never equal.
            return obj != null && GetType() == obj.GetType();
        }

        public override int GetHashCode()
        {
            // The hash depends only on the type, which keeps it consistent with Equals.
            return GetType().GetHashCode() ^ -479104228;
        }
    }
}
