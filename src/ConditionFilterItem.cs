/*
 * Filter item that hides a node unless a chosen property of that node passes a chosen comparison
 * against a reference value. Changes to Property, Comparison or ReferenceValue raise
 * PropertyChanged. When the reference value itself notifies, as a ColorTolerance does when edited,
 * that is relayed as a ReferenceValue change so watchers can re-run the filter.
 */
using System;
using System.ComponentModel;

namespace ExplorerFramework
{
	public class ConditionFilterItem : FilterItem
	{
		#region Fields

		private PropertyDescriptor mProperty = null;
		private IComparisonPredicate mComparison = null;
		private object mReferenceValue = null;
        public static readonly string PropertyPropertyName = "Property";
        public static readonly string ComparisonPropertyName = "Comparison";
        public static readonly string ReferenceValuePropertyName = "ReferenceValue";
        #endregion //Fields

        #region Properties

        public PropertyDescriptor Property
		{
			get { return mProperty; }
			set
			{
				if (mProperty != value)
				{
					mProperty = value;
                    OnPropertyChanged(PropertyPropertyName);
				}
			}
		}

		public IComparisonPredicate Comparison
		{
			get { return mComparison; }
			set
			{
				if (mComparison != value)
				{
					mComparison = value;
                    OnPropertyChanged(ComparisonPropertyName);
				}
			}
		}

		public object ReferenceValue
		{
			get { return mReferenceValue; }
			set
			{
				if (mReferenceValue != value)
				{
					// Unsubscribes from the old value before replacing it; otherwise the old
					// object would keep raising changes for this filter and keep a reference to
					// it.
					RemoveReferenceListener(mReferenceValue);
					mReferenceValue = value;
					AddReferenceListener(ReferenceValue);
                    OnPropertyChanged(ReferenceValuePropertyName);
				}
			}
		}
		#endregion //Properties

		#region Public Methods

		/// <summary>
		/// Determines if a node should be filtered out or not.
		/// </summary>
		/// <param name="node"></param>
		/// <returns>True, if the node should not be displayed or False otherwise.</returns>
		public override bool Filter(TraversalNode node)
		{
			// An incomplete condition hides nothing, so a new, unconfigured item leaves every node
			// visible.
			if (Property == null || Comparison == null)
			{
				return false;
			}

			var nodeValue = Property.GetValue(node);
			// Negated because the comparison tells whether a node matches, while Filter returns
			// true for nodes to hide. For example, BooleanTrueComparison on a false value gives
			// false, so the node is hidden.
			return !Comparison.Evaluate(nodeValue, ReferenceValue);
		}

		#endregion //Public Methods

		#region Private Methods
		private void AddReferenceListener(object reference)
		{
			var notifier = reference as INotifyPropertyChanged;
			if (notifier != null)
			{
				notifier.PropertyChanged += new PropertyChangedEventHandler(HandleReferenceValuePropertyChanged);
			}
		}
		private void RemoveReferenceListener(object reference)
		{
			var notifier = reference as INotifyPropertyChanged;
			if (notifier != null)
			{
				// A fresh delegate still unsubscribes, because delegates to the same method on the
				// same instance compare equal.
				notifier.PropertyChanged -= new PropertyChangedEventHandler(HandleReferenceValuePropertyChanged);
			}
		}
		private void HandleReferenceValuePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
            OnPropertyChanged(ReferenceValuePropertyName);
		}
		#endregion //Private Methods
	}
}
