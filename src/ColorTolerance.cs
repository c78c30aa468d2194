/*
 * Holds a reference colour and a per-channel tolerance, and raises PropertyChanged through
 * DelegateCaller whenever Color or Tolerance actually changes. Setting an equal value raises
 * nothing. It serves as the reference value of the colour comparisons, so an observer such as a
 * condition filter can react when it is edited.
 */
using System.ComponentModel;
using System.Drawing;
using CSharpUtilities;

namespace ExplorerFramework
{
    public class ColorTolerance : INotifyPropertyChanged
    {
        private Color mColor = Color.White;
        /// <summary>
        /// Starts at zero, so a new instance makes the colour comparisons accept only exactly equal
        /// red, green and blue.
        /// </summary>
        private int mTolerance;
        public static readonly string ColorPropertyName = "Color";
        public static readonly string TolerancePropertyName = "Tolerance";

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion // INotifyPropertyChanged Members

        #region Properties

        public Color Color
        {
            get { return mColor; }
            set
            {
                if (mColor != value)
                {
                    mColor = value;
                    OnPropertyChanged(ColorPropertyName);
                }
            }
        }

        public int Tolerance
        {
            get { return mTolerance; }
            set
            {
                if (mTolerance != value)
                {
                    mTolerance = value;
                    OnPropertyChanged(TolerancePropertyName);
                }
            }
        }
        #endregion // Properties

        protected virtual void OnPropertyChanged(string propertyName)
        {
            DelegateCaller.Call(PropertyChanged, this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
