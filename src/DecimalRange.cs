/*
 * Holds the inclusive Minimum and Maximum that DecimalInRangeComparison tests against, and raises
 * PropertyChanged when either changes. Both start at 0, and nothing here keeps Minimum at or below
 * Maximum.
 */
using System.ComponentModel;

namespace ExplorerFramework
{
    public class DecimalRange : INotifyPropertyChanged
    {
        #region Public Constant Properties

        /// <summary>
        /// These strings are raised as PropertyChanged names and match the property names, so
        /// binding listeners recognise them.
        /// </summary>
        public static readonly string MinimumPropertyName = "Minimum";  // [ReadWrite]

        public static readonly string MaximumPropertyName = "Maximum";  // [ReadWrite]

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the Minimum property. 
        /// </summary>
        public decimal Minimum
        {
            get
            {
                return mMinimum;
            }
            set
            {
                // Notifies only on a real change; 1.0m and 1.00m compare equal, so changing one to
                // the other raises nothing and keeps the old stored scale.
                if (mMinimum != value)
                {
                    mMinimum = value;
                    OnPropertyChanged(MinimumPropertyName);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Maximum property. 
        /// </summary>
        public decimal Maximum
        {
            get
            {
                return mMaximum;
            }
            set
            {
                // Same rule as Minimum: no event when the new value compares equal.
                if (mMaximum != value)
                {
                    mMaximum = value;
                    OnPropertyChanged(MaximumPropertyName);
                }
            }
        }

        #endregion

        #region Private Instance Fields

        private decimal mMinimum;
        private decimal mMaximum;

        #endregion

        #region Public Events

        /// <summary>
        /// Fired when any public property is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region OnPropertyChanged

        /// <summary>
        /// Sends the property name through DelegateCaller to any PropertyChanged subscribers.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            CSharpUtilities.DelegateCaller.Call(PropertyChanged, this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
