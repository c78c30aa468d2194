namespace ExplorerFramework
{
	/// <summary>
	/// Command that can iteratively execute NodeCommands across many nodes.
	/// </summary>
	public class IterativeCommand : Command
	{
		#region Constructor
		
		/// <summary>
		/// Default constructor that takes in no parameters. The NodeCommand
		/// must be set before this Command can be used.
		/// </summary>
		public IterativeCommand()
		{}
		/// <summary>
		/// Initializing constructor that wraps the passed NodeCommand to be
		/// run iteractively across every selected node in the Explorer.
		/// </summary>
		public IterativeCommand(NodeCommand wrapped)
		{
			NodeCommand = wrapped;
		}
		
		#endregion //Constructor
		#region Members
		
		/// <summary>
		/// Override of the parent validity check.
		/// </summary>
		/// <returns>
		/// True if the Explorer has at least one selected node; false otherwise.
		/// </returns>
		public override bool IsValid()
		{
			// Only the selection is checked here. The wrapped command's own validity is checked
			// per node in Execute.
			return Explorer.HasSelectedNodes(false, false, false);
		}
		
		#endregion //Members
		#region Properties
		
		/// <summary>
		/// The NodeCommand that will be used to link to the same name and
		/// display information of this NodeCommand.
		/// </summary>
		public NodeCommand NodeCommand { get { return mNodeCommand; } set { mNodeCommand = value; } }
		private NodeCommand mNodeCommand;
		
		#endregion //Properties
		#region Overrides
		
		/// <summary>
		/// Override of the iterative execution. This class resets internal
		/// totals and then iterates through every selected TraversalNode, if
		/// the NodeCommand is valid, it executes the command.
		/// </summary>
		public override void Execute()
		{
			// Cleared at the start of every run so a cancel from an earlier run cannot stop this
			// one. A Cancel made before Execute starts is also lost.
			mCanceled = false;
			ResetProgress();
			
			// The selection is read once here. The total used for progress is read separately in
			// ResetProgress with the same flags.
			foreach (TraversalNode node in Explorer.GetSelectedNodes(false, false, false))
			{
				// The flag is checked between nodes, so the node in progress always finishes
				// unless NodeCommand honours its own Cancel.
				if (IsCanceled())
				{
					return;
				}
				
				// One NodeCommand instance is reused, with Node reassigned each time. After the
				// run it still points at the last node reached.
				NodeCommand.Node = node;
				
				if (NodeCommand.IsValid())
				{
					NodeCommand.Execute();
				}
				
				// Skipped nodes are counted too, so progress still reaches 100 when some nodes
				// fail IsValid.
				IncrementProgress();
			}
		}
		/// <summary>
		/// Override of the name field, that simply redirects to the child
		/// NodeCommand so it can be displayed with the exact same name in menus
		/// and command lines.
		/// </summary>
		public override string Name
		{
			get { return NodeCommand.Name; }
		}
		/// <summary>
		/// The iterative command can always be canceled.
		/// </summary>
		public override bool Cancelable
		{
			get { return true; }
		}
		/// <summary>
		/// Override of cancel, this command is always cancelable. It does so
		/// by calling Cancel on the child node command, if its cancelable,
		/// and by setting a local canceled flag. The next time the for loop
		/// in the Execute method comes around, it will check to see if this
		/// node has been canceled.
		/// </summary>
		public override void Cancel()
		{
			mCanceled = true;
			
			// Cancel and Name dereference NodeCommand, so it must be set before either is used.
			if (NodeCommand.Cancelable)
			{
				NodeCommand.Cancel();
			}
		}
		/// <summary>
		/// Method that returns is the command is canceled or not. Allows child
		/// NodeCommand's to cancel the overall iterative command.
		/// </summary>
		public bool IsCanceled()
		{
			return mCanceled;
		}
		/// <summary>
		/// Volatile for thread-safe access.
		/// </summary>
		private volatile bool mCanceled;
		
		#endregion //Overrides
		#region Private Methods
		
		/// <summary>
		/// Resets the progress to zero nodes processed.
		/// </summary>
		private void ResetProgress()
		{
			mLastProgressReported = 0;
			mTotalCount = Explorer.GetSelectedNodeCount(false, false, false);
			mCurrentCount = 0;
		}
		/// <summary>
		/// Increments the progress by one node, and then calculates the new
		/// percentage complete progress and attempts to report to the
		/// BackgroundCommandRunner valid progress numbers.
		/// </summary>
		private void IncrementProgress()
		{
			++mCurrentCount;
			// This is an integer percentage: 3 of 7 nodes gives 300 / 7 = 42.
			int progress = (100 * mCurrentCount) / mTotalCount;

			// Progress is reported only when the percentage rises, so 1000 nodes give at most 100
			// reports. Nothing is reported when there is no runner.
			if (mLastProgressReported < progress && Explorer.BackgroundCommandRunner != null)
			{
				mLastProgressReported = progress;
				Explorer.BackgroundCommandRunner.ReportProgress(progress);
			}
		}
		
		#endregion //Private Methods
		#region Fields
		
		private int mLastProgressReported = 0;
		private int mTotalCount = 0;
		private int mCurrentCount = 0;
		
		#endregion //Fields
	}
}
