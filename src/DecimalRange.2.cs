/*
 * Holds a decimal lower and upper bound used as the reference value for DecimalInRangeComparison,
 * and raises PropertyChanged when either bound actually changes.
 */
using System.ComponentModel;
using CSharpUtilities;

namespace ExplorerFramework
{
    public class DecimalRange : INotifyPropertyChanged
    {
        /// <summary>
        /// Neither setter checks the other bound, so Minimum can end up greater than Maximum. In
        /// that case no value is in range.
        /// </summary>
        public decimal Minimum { get { return mMinimum; } set { if (mMinimum != value) { mMinimum = value; OnPropertyChanged(MinimumPropertyName); } } }

        public decimal Maximum { get { return mMaximum; } set { if (mMaximum != value) { mMaximum = value; OnPropertyChanged(MaximumPropertyName); } } }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            DelegateCaller.Call(PropertyChanged, this, new PropertyChangedEventArgs(propertyName));
        }
                
        public static readonly string MinimumPropertyName = "Minimum";
        public static readonly string MaximumPropertyName = "Maximum";
        private decimal mMinimum;
        private decimal mMaximum;
    }
}
