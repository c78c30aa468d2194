/*
 * Holds the reference color and the allowed per-channel difference used by the color comparisons,
 * and raises PropertyChanged when either one actually changes.
 */
using System.ComponentModel;
using CSharpUtilities;

namespace ExplorerFramework
{
	public class ColorTolerance : INotifyPropertyChanged
	{

		private int mTolerance;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Setting a value equal to the current one raises no event.
		/// </summary>
		public System.Drawing.Color Color { get { return mColor; } set { if (mColor != value) { mColor = value; OnPropertyChanged(ColorPropertyName); } } }

        public int Tolerance { get { return mTolerance; } set { if (mTolerance != value) { mTolerance = value; OnPropertyChanged(TolerancePropertyName); } } }

		protected virtual void OnPropertyChanged(string propertyName)
		{
			DelegateCaller.Call(PropertyChanged, this, new PropertyChangedEventArgs(propertyName));
		}
		
		public static readonly string ColorPropertyName = "Color";
		public static readonly string TolerancePropertyName = "Tolerance";
		/// <summary>
		/// The defaults are White with tolerance 0. A tolerance of 0 requires the R, G and B values
		/// to match exactly.
		/// </summary>
		private System.Drawing.Color mColor = System.Drawing.Color.White;
	}
}
