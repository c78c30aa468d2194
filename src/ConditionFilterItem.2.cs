/*
 * Holds one filter condition: a property, a comparison and a reference value. Filter evaluates
 * that condition against a node. The item listens to the reference value's own PropertyChanged
 * event when it has one. It re-raises that as a ReferenceValue change, so that edits to a
 * ColorTolerance or DecimalRange are reported as changes to the condition.
 */
using System;
using System.ComponentModel;

namespace ExplorerFramework
{
	public class ConditionFilterItem : FilterItem
	{
		#region BindingProperties

		public System.ComponentModel.PropertyDescriptor Property { get { return mProperty; } set { if (mProperty != value) { mProperty = value; OnPropertyChanged(PropertyPropertyName); } } }
        public IComparisonPredicate Comparison { get { return mComparison; } set { if (mComparison != value) { mComparison = value; OnPropertyChanged(ComparisonPropertyName); } } }
        /// <summary>
        /// The != here is a reference comparison, so assigning a new boxed 5 over an existing boxed
        /// 5 still raises the event. The handler is moved from the old value to the new one.
        /// </summary>
        public object ReferenceValue { get { return mReferenceValue; } set { if (mReferenceValue != value) { RemoveReferenceListener(mReferenceValue); mReferenceValue = value; AddReferenceListener(mReferenceValue); OnPropertyChanged(ReferenceValuePropertyName); } }}
		
		#endregion

		public static readonly string PropertyPropertyName = "Property";
		public static readonly string ComparisonPropertyName = "Comparison";
		public static readonly string ReferenceValuePropertyName = "ReferenceValue";
		private System.ComponentModel.PropertyDescriptor mProperty;
		private IComparisonPredicate mComparison;
		private object mReferenceValue;

		#region FilterItem Overrides

        public override bool Filter(TraversalNode node)
        {
            // An incomplete condition returns false whatever the node contains.
            if (Property == null || Comparison == null)
                return false;
            // The property is read from the node itself, so Property must describe TraversalNode
            // or one of its subtypes.
            var comparand = Property.GetValue(node);
            var result = Comparison.Evaluate(comparand, ReferenceValue);
            // The result is inverted. For example, if the comparison matches the node's value,
            // Filter returns false.
            return !result;
        } 
		#endregion

		void AddReferenceListener(object reference)
		{
			var source = reference as INotifyPropertyChanged;
			if (source == null) return;
			source.PropertyChanged += HandleReferenceValuePropertyChanged;
		}

		void RemoveReferenceListener(object reference)
		{
			var source = reference as INotifyPropertyChanged;
			if (source == null) return;
			source.PropertyChanged -= HandleReferenceValuePropertyChanged;
		}

		/// <summary>
		/// Forwards nested changes, such as a DecimalRange Minimum edit, as a change to
		/// ReferenceValue.
		/// </summary>
		void HandleReferenceValuePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
            OnPropertyChanged(ReferenceValuePropertyName);
        }
	}
}
