using System;
using System.ComponentModel;

namespace ExplorerFramework
{
	/// <summary>
	/// Base class that combines a PROPERTY with a KEY to filter a list of
	/// nodes by comparing the PROPERTY's value with the KEY's value.
	/// </summary>
	public abstract class PropertyPredicate
	{
		#region Constructor
		
		/// <summary>
		/// Default constructor that take in a PropertyDescriptor and a key
		/// PropertyDescriptor. This constructor will automatically setup the
		/// internal Key object with a "PropertyKey".
		/// </summary>
		/// <param name="property">
		/// The property that is being evaluated.
		/// </param>
		/// <param name="key">
		/// The key property, such that will have key.GetValue(node) called to
		/// produce the key value.
		/// </param>
		public PropertyPredicate(PropertyDescriptor property, PropertyDescriptor key)
		{
			mProperty = property;
			// The key is read from the node being evaluated, so two properties of one node can be
			// compared, such as one width against another.
			mKey = new PropertyKey(key);
		}
		/// <summary>
		/// Helper constructor that sets up a static key for directly comparing
		/// the new value with the key. In this case the GetValue(node) simply
		/// ignores the node passed to it.
		/// </summary>
		/// <param name="property">
		/// The property that is being evaluated.
		/// </param>
		/// <param name="key">
		/// The static key being comparied with.
		/// </param>
		public PropertyPredicate(PropertyDescriptor property, object key)
		{
			mProperty = property;
			// A fixed key that gives the same value for every node.
			mKey = new StaticKey(key);
		}
		
		#endregion //Constructor
		#region Properties
		
		/// <summary>
		/// Accessor to the unchargeable component that represents the base
		/// I/O access method for the given PropertyDescriptor. This object
		/// sent in the constructor is perminant and unless manipulated
		/// elsewhere will not change over the lifetime of this object.
		/// </summary>
		public PropertyDescriptor Property { get { return mProperty; } }
		/// <summary>
		/// Readonly accessor to the PropertyPredicate's input used to compare
		/// values with the Property property's value.
		/// </summary>
		public object KeyValue { get { return mKey.GetValue(); } }
		
		#endregion //Properties
		#region Methods
		
		/// <summary>
		/// The access method for the PropertyPredicate, that causes the Key to
		/// cache input and the specialized Predicate to evaluate the subject
		/// to the Key's value.
		/// </summary>
		public virtual bool Evaluate(TraversalNode node)
		{
			// Must come before DoEvaluate, because a PropertyKey reads KeyValue from CurrentNode.
			// Outside Evaluate, KeyValue reflects the last node evaluated.
			mKey.CurrentNode = node;
			object subject = Property.GetValue(node);
			
			// The subject and KeyValue both come from the same node.
			return DoEvaluate(subject);
		}
		/// <summary>
		/// The inheritor's accessor method where Evaluate has setup the
		/// proper variables and called the inheritor to perform the algorithm
		/// specific evaluation logic.
		/// </summary>
		/// <param name="value">
		/// The value being processed. The KeyValue property is the current Key's
		/// value.
		/// </param>
		protected abstract bool DoEvaluate(object value);
		
		#endregion //Methods

		#region Fields
		
		private readonly PropertyDescriptor mProperty;
		private readonly Key mKey;
		
		#endregion //Fields
		#region Nested Classes
		
		/// <summary>
		/// Lets DoEvaluate read one KeyValue whether the key is fixed or taken from each node.
		/// </summary>
		private abstract class Key
		{
			private TraversalNode mCurrentNode;

			public TraversalNode CurrentNode
			{
				get { return mCurrentNode; }
				set { mCurrentNode = value; }
			}
			
			public abstract object GetValue();
		}
		private class StaticKey : Key
		{
			private readonly object mValue;
			public StaticKey(object value)
			{
				mValue = value;
			}
			public override object GetValue()
			{
				return mValue;
			}
		}
		private class PropertyKey : Key
		{
			private readonly PropertyDescriptor mKeyProperty;
			public PropertyKey(PropertyDescriptor keyProperty)
			{
				mKeyProperty = keyProperty;
			}
			public override object GetValue()
			{
				// CurrentNode is null until the first Evaluate call.
				return mKeyProperty.GetValue(CurrentNode);
			}
		}
		
		#endregion // Nested Classes
	}
}
