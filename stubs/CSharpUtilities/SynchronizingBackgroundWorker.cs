/*
 * Stand-in for the maker's utility library: a BackgroundWorker that raises ProgressChanged and
 * RunWorkerCompleted through Synchronizer.Invoke when a Synchronizer is set and asks for it.
 */
using System;
using System.ComponentModel;

namespace CSharpUtilities
{
	public class SynchronizingBackgroundWorker : BackgroundWorker
	{
		public ISynchronizeInvoke Synchronizer { get; set; }

		protected override void OnProgressChanged(ProgressChangedEventArgs e)
		{
			ISynchronizeInvoke synchronizer = Synchronizer;
			if (synchronizer != null && synchronizer.InvokeRequired)
			{
				synchronizer.Invoke(new Action<ProgressChangedEventArgs>(RaiseProgressChanged), new object[] { e });
			}
			else
			{
				base.OnProgressChanged(e);
			}
		}

		protected override void OnRunWorkerCompleted(RunWorkerCompletedEventArgs e)
		{
			ISynchronizeInvoke synchronizer = Synchronizer;
			if (synchronizer != null && synchronizer.InvokeRequired)
			{
				synchronizer.Invoke(new Action<RunWorkerCompletedEventArgs>(RaiseRunWorkerCompleted), new object[] { e });
			}
			else
			{
				base.OnRunWorkerCompleted(e);
			}
		}

		// Invoke may call the delegate through reflection, which would dispatch a base method
		// virtually, back to the override.
		private void RaiseProgressChanged(ProgressChangedEventArgs e)
		{
			base.OnProgressChanged(e);
		}

		private void RaiseRunWorkerCompleted(RunWorkerCompletedEventArgs e)
		{
			base.OnRunWorkerCompleted(e);
		}
	}
}
