/*
 * Combines two node predicates into one that is true only when both are. Create treats null as no
 * condition and returns the other predicate unchanged, and returns null when both are null. This
 * lets filters be folded together starting from null.
 */
using System;

namespace ExplorerFramework
{
	public class AndPredicate
	{
		#region Fields
		private readonly Predicate<TraversalNode> mLhs;
		private readonly Predicate<TraversalNode> mRhs;
		#endregion //Fields

		#region Constructor

		public AndPredicate(Predicate<TraversalNode> lhs, Predicate<TraversalNode> rhs)
		{
			mLhs = lhs;
			mRhs = rhs;
		}
		#endregion //Constructor

		#region Public Methods

		/// <summary>
		/// Combines the two predicates into one.
		/// 
		/// If both are given, a new AndPredicate with the lhs and rhs
		/// is created and its Evaluate method is returned.
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <returns>
		/// Either the Evaluate method provided by a new And Predicate class, or the other parameter if either parameter is null.
		/// </returns>
		public static Predicate<TraversalNode> Create(Predicate<TraversalNode> lhs, Predicate<TraversalNode> rhs)
		{
			if (lhs == null)
			{
				return rhs;
			}
			else if (rhs == null)
			{
				return lhs;
			}

			// Returns a bound method delegate, so the new instance lives as long as the returned
			// predicate is referenced.
			return new AndPredicate(lhs, rhs).Evaluate;
		}

		/// <summary>
		/// Evaluates the argument against the predicates supplied in the constructor.
		/// </summary>
		/// <param name="argument"></param>
		/// <returns>
		/// Returns true if both the predicates evaluate to true.
		/// </returns>
		public bool Evaluate(TraversalNode argument)
		{
			// Short-circuits: the right predicate is never called for a node the left one rejects.
			return (mLhs(argument) && mRhs(argument));
		}
		#endregion //Public Methods
	}
}
