/*
 * Base contract for a runnable command: its name, cancel support, a validity check, Execute and
 * Cancel, plus an overridable Explorer property that wrappers can forward.
 */
namespace ExplorerFramework
{
	public abstract class Command
	{
		#region Fields
		private Explorer mExplorer;
		#endregion //Fields

		#region Properties
		public abstract string Name
		{
			get;
		}
		public abstract bool Cancelable
		{
			get;
		}
		#endregion //Properties

		public abstract bool IsValid();
		public abstract void Execute();
		public abstract void Cancel();

		public virtual Explorer Explorer
		{
			get
			{
				return mExplorer;
			}
			set
			{
				mExplorer = value;
			}
		}
	}
}
