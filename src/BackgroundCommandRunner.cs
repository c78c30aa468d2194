/*
 * Runs a single Command on a background worker. ExecuteCommand stores the command and starts the
 * worker, whose DoWork handler executes it off the calling thread and then clears it. Cancel and
 * Stop both signal the worker and call the command's Cancel, and differ only in the
 * RollbackRequested value they set first. Progress and completion events pass straight through to
 * the worker.
 */
using System.ComponentModel;
using CSharpUtilities;

namespace ExplorerFramework
{
	public class BackgroundCommandRunner
	{
		#region Fields
		/// <summary>
		/// Volatile because it is set on the caller's thread while code running inside Execute may
		/// read it on the worker thread.
		/// </summary>
		private volatile bool mRollbackRequested;
		private Command mRunningCommand;
		private readonly SynchronizingBackgroundWorker mWorker = new SynchronizingBackgroundWorker();
		private readonly object mCommandLock = new object();
		#endregion //Fields

		//Contructor
		public BackgroundCommandRunner()
		{
			mWorker.DoWork += new DoWorkEventHandler(RunFromWorker);
			mWorker.WorkerReportsProgress = true;
			mWorker.WorkerSupportsCancellation = true;
		}

		#region Event Handlers
		public event ProgressChangedEventHandler ProgressChanged
		{
			add
			{
				mWorker.ProgressChanged += value;
			}
			remove
			{
				mWorker.ProgressChanged -= value;
			}
		}
		public event RunWorkerCompletedEventHandler RunWorkerCompleted
		{
			add
			{
				mWorker.RunWorkerCompleted += value;
			}
			remove
			{
				mWorker.RunWorkerCompleted -= value;
			}
		}
		#endregion //Event Handlers

		#region Properties

		public ISynchronizeInvoke Synchronizer
		{
			get
			{
				return mWorker.Synchronizer;
			}
			set
			{
				mWorker.Synchronizer = value;
			}
		}

		public Command RunningCommand
		{
			get
			{
				return mRunningCommand;
			}
			private set
			{
				lock (mCommandLock)
				{
					mRunningCommand = value;
				}
			}
		}

		public bool RollbackRequested
		{
			get
			{
				return mRollbackRequested;
			}
			set
			{
				mRollbackRequested = value;
			}
		}
		#endregion //Properties

		#region Methods
		public void ExecuteCommand(Command command)
		{
			RunningCommand = command;
			RollbackRequested = false;
			mWorker.RunWorkerAsync();
		}
		// cancel with rollback
		public void Cancel()
		{
			this.RollbackRequested = true;
			CancelCommand();
		}
		//cancel without rollback
		public void Stop()
		{
			this.RollbackRequested = false;
			CancelCommand();
		}
		public void ReportProgress(int percentComplete)
		{
			mWorker.ReportProgress(percentComplete);
		}		
		#endregion //Methods

		#region Private Methods
		private void RunFromWorker(object sender, DoWorkEventArgs e)
		{
			RunningCommand.Execute();			
			BackgroundWorker worker = (BackgroundWorker)sender;
			// Reports the run as cancelled when a cancel arrived during Execute, so completion
			// handlers can tell it apart from a normal finish.
			e.Cancel = worker.CancellationPending;
			RunningCommand = null;
		}
		private void CancelCommand()
		{
			if (mWorker.IsBusy && RunningCommand != null)
			{
				lock (mCommandLock)
				{
					// Checked again under the lock because the worker may have finished and
					// cleared the command after the outer check.
					if (mWorker.IsBusy && RunningCommand != null)
					{
						mWorker.CancelAsync();
						RunningCommand.Cancel();
					}
				}
			}
		}
		#endregion //Private Methods
	}
}
