/*
 * Builds a node predicate that passes only when two other predicates both pass, so that filter
 * conditions can be chained.
 */
using System;

namespace ExplorerFramework
{
    public class AndPredicate
    {
        readonly Predicate<TraversalNode> mLhs;
        readonly Predicate<TraversalNode> mRhs;

        public static Predicate<TraversalNode> Create(Predicate<TraversalNode> lhs, Predicate<TraversalNode> rhs)
        {
            // A null side means there is no condition on that side, so the other delegate is
            // returned without wrapping. If both sides are null, the result is null.
            if(lhs == null)
                return rhs;
            if(rhs == null)
                return lhs;
            var pred = new AndPredicate(lhs, rhs);
            return new Predicate<TraversalNode>(pred.Evaluate);
        }

        public AndPredicate(Predicate<TraversalNode> lhs, Predicate<TraversalNode> rhs)
        {
            mLhs = lhs;
            mRhs = rhs;
        }

        public bool Evaluate(TraversalNode argument)
        {
            // The && short-circuits, so mRhs runs only when mLhs accepts the node.
            return mLhs(argument) && mRhs(argument);
        }
    }
}
