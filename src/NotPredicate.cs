using System;

namespace ExplorerFramework
{
	/// <summary>
	/// Factory class that is used to create a NOT'ed Predicate object.
	/// </summary>
	public class NotPredicate
	{
		/// <summary>
		/// Factory method that takes in an existing predicate and then works
		/// to not the logical test defined in the predicate back into an actual
		/// predicate.
		/// </summary>
		/// <param name="predicate">
		/// The predicate to not.
		/// </param>
		public static Predicate<TraversalNode> Create(Predicate<TraversalNode> predicate)
		{
			// A null input gives a null result instead of a predicate, so an absent filter stays
			// absent and composes with OrPredicate.Create.
			return predicate != null
				? new NotPredicate(predicate).Evaluate
				: default(Predicate<TraversalNode>);
		}
		
		/// <summary>
		/// Initializing constructor that takes in a single delegate predicate
		/// to "Not" and return as a normal predicate.
		/// </summary>
		/// <param name="wrapped">
		/// The wrapped predicate that will be the not'ed value.
		/// </param>
		public NotPredicate(Predicate<TraversalNode> wrapped)
		{
			mWrapped = wrapped;
		}
		/// <summary>
		/// Evaluates the wrapped predicate and returns its logical negation.
		/// </summary>
		public bool Evaluate(TraversalNode argument)
		{
			// No null check is made here. Create is the path that never wraps a null predicate.
			return !mWrapped(argument);
		}
		
		private readonly Predicate<TraversalNode> mWrapped;
	}
}
