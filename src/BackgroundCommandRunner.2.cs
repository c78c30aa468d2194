/*
 * Runs one Command at a time on a background worker and forwards the worker's progress and
 * completion events to subscribers. ExecuteCommand stores the command and starts the worker.
 * RunFromWorker then executes the command on the worker thread, turns a pending cancellation into
 * e.Cancel, and clears the command. Cancel and Stop both cancel the worker and the command; they
 * differ only in the RollbackRequested flag they leave behind.
 */
using System.ComponentModel;
using System.Windows.Threading;
using CSharpUtilities;

namespace ExplorerFramework
{
	public class BackgroundCommandRunner
	{
		#region Data

		private readonly SynchronizingBackgroundWorker mWorker = new SynchronizingBackgroundWorker();
		/// <summary>
		/// Marked volatile so that a write made on one thread is seen by reads on another thread
		/// without a lock.
		/// </summary>
		private volatile bool mRollbackRequested;
		private Command mRunningCommand;
		/// <summary>
		/// Taken by the RunningCommand setter and by CancelCommand, so a cancel cannot run between
		/// the worker finishing and the command being cleared.
		/// </summary>
		private readonly object mCommandLock = new object();

		#endregion

		#region Constructors

		public BackgroundCommandRunner()
		{
			mWorker.DoWork += RunFromWorker;
			mWorker.WorkerReportsProgress = true;
			mWorker.WorkerSupportsCancellation = true;
		}

		#endregion

		#region BackgroundCommandRunner Members

		public ISynchronizeInvoke Synchronizer
		{
			get { return mWorker.Synchronizer; }
			set { mWorker.Synchronizer = value; }
		}

		public Command RunningCommand
		{
			get { return mRunningCommand; }
			private set
			{
				lock (mCommandLock)
				{
					mRunningCommand = value;
				}
			}
		}

		public event ProgressChangedEventHandler ProgressChanged
		{
			add { mWorker.ProgressChanged += value; }
			remove { mWorker.ProgressChanged -= value; }
		}

		public event RunWorkerCompletedEventHandler RunWorkerCompleted
		{
			add { mWorker.RunWorkerCompleted += value; }
			remove { mWorker.RunWorkerCompleted -= value; }
		}

		public bool RollbackRequested
		{
			get { return mRollbackRequested; }
			set { mRollbackRequested = value; }
		}

		public void ExecuteCommand(Command command)
		{
			// The command must be stored before the worker starts, because RunFromWorker reads it
			// on the worker thread.
			RunningCommand = command;

			RollbackRequested = false;
			mWorker.RunWorkerAsync();
		}

		public void Cancel()
		{
			// Cancel sets RollbackRequested to true and Stop sets it to false. Otherwise both take
			// the same cancellation path.
			RollbackRequested = true;
			CancelCommand();
		}

		public void Stop()
		{
			RollbackRequested = false;
			CancelCommand();
		}

		public void ReportProgress(int percentComplete)
		{
			mWorker.ReportProgress(percentComplete);
		}

		#endregion

		#region Private Members

		private void RunFromWorker(object sender, DoWorkEventArgs e)
		{
			var command = RunningCommand;
			command.Execute();
			var worker = (BackgroundWorker)sender;
			// The command's Execute gives no cancel signal, so the worker's pending flag is copied
			// into e.Cancel. This lets RunWorkerCompleted handlers see that the run was cancelled.
			e.Cancel = worker.CancellationPending;
			RunningCommand = null;
		}

		private void CancelCommand()
		{
			// This is a cheap check without the lock. It is repeated inside the lock because the
			// worker may finish and clear RunningCommand in between.
			if (!mWorker.IsBusy || RunningCommand == null)
				return;
			lock (mCommandLock)
			{
				if (!mWorker.IsBusy || RunningCommand == null) 
					return;
				mWorker.CancelAsync();
				RunningCommand.Cancel();
			}
		}

		#endregion

	}
}
