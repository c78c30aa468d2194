using System;

namespace ExplorerFramework
{
	/// <summary>
	/// Factory class that creates a logical OR predicate.
	/// </summary>
	public class OrPredicate
	{
		/// <summary>
		/// Factory method that creates an OrPredicate's evaluate predicate.
		/// </summary>
		/// <param name="lhs">
		/// The primary test location, where if true that is the return value.
		/// </param>
		/// <param name="rhs">
		/// The secondary result test, where if true and the lhs results in false
		/// then that is the return value.
		/// </param>
		/// <remarks>
		/// This method will alter the predicate, based on what inputs are
		/// available. If either the lhs or the rhs is null, the other one is
		/// returned as the result.
		/// </remarks>
		public static Predicate<TraversalNode> Create(Predicate<TraversalNode> lhs, Predicate<TraversalNode> rhs)
		{
			// Null means "no filter", so the other side is returned unchanged. Two nulls give
			// null.
			if (lhs == null)
			{
				return rhs;
			}
			
			if (rhs == null)
			{
				return lhs;
			}
			
			return new OrPredicate(lhs, rhs).Evaluate;
		}
		
		/// <summary>
		/// The constructor that takes in two delegate predicates to process in
		/// a logical OR manner.
		/// </summary>
		/// <param name="lhs">
		/// The first test function.
		/// </param>
		/// <param name="rhs">
		/// The second test function.
		/// </param>
		public OrPredicate(Predicate<TraversalNode> lhs, Predicate<TraversalNode> rhs)
		{
			mLhs = lhs;
			mRhs = rhs;
		}
		/// <summary>
		/// A simple evaluate function that processes the two contained predicates
		/// in a logical OR manner.
		/// </summary>
		public bool Evaluate(TraversalNode argument)
		{
			// This short-circuits, so rhs runs only for nodes that lhs rejects. Any side effect in
			// rhs, such as a PropertyPredicate recording the node, happens only then.
			return mLhs(argument) || mRhs(argument);
		}
		
		private readonly Predicate<TraversalNode> mLhs;
		private readonly Predicate<TraversalNode> mRhs;
	}
}
