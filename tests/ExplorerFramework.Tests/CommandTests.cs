/*
 * Tests the explorer command types: an iterative command run over a selection, adapters that pass
 * Node and Explorer through a decorator, change notice from a checkable command, and the
 * background runner's thread, progress, cancel and synchronizer behaviour. Each background test
 * starts its command inside QueueContext.Run and passes a condition that turns true once
 * RunWorkerCompleted has been seen, then checks what the private helper commands recorded.
 * TestExplorer keeps its selection in a plain list, so each test controls the selection by the
 * names it passes in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Xunit;

namespace ExplorerFramework.Tests
{
	public class CommandTests
	{
		[Fact]
		public void IterativeCommandRunsOverTheSelectionWithProgressAndCancel()
		{
			// The middle node fails RecordingNodeCommand.IsValid, yet the iterative command as a
			// whole still reports valid.
			var explorer = new TestExplorer("a", "skip", "c");
			var nodeCommand = new RecordingNodeCommand();
			var iterative = new IterativeCommand(nodeCommand) { Explorer = explorer };
			Assert.True(iterative.IsValid());
			var progress = new List<int>();
			RunWorkerCompletedEventArgs completed = null;
			explorer.BackgroundCommandRunner.ProgressChanged += (s, e) => progress.Add(e.ProgressPercentage);
			explorer.BackgroundCommandRunner.RunWorkerCompleted += (s, e) => completed = e;
			new QueueContext().Run(() => explorer.BackgroundCommandRunner.ExecuteCommand(iterative), () => completed != null);
			// The skipped node is left out of Executed but still counts toward progress: three
			// reports for three nodes, 1/3, 2/3 and 3/3 of 100 with the fraction dropped, giving
			// 33, 66, 100.
			Assert.Equal(new[] { "a", "c" }, nodeCommand.Executed);
			Assert.Equal(new[] { 33, 66, 100 }, progress);

			nodeCommand.Executed.Clear();
			progress.Clear();
			completed = null;
			// The second run cancels the runner from inside Execute on the first node, so only "a"
			// runs, only the first progress report arrives, and the cancel reaches the node
			// command too.
			nodeCommand.CancelAt = "a";
			nodeCommand.Runner = explorer.BackgroundCommandRunner;
			new QueueContext().Run(() => explorer.BackgroundCommandRunner.ExecuteCommand(iterative), () => completed != null);
			Assert.Equal(new[] { "a" }, nodeCommand.Executed);
			Assert.Equal(new[] { 33 }, progress);
			Assert.True(nodeCommand.Canceled);
			Assert.True(completed.Cancelled);
		}

		[Fact]
		public void AdaptersReachTheNodeCommandThroughDecorators()
		{
			var explorer = new TestExplorer("a");
			var inner = new RecordingNodeCommand();
			// Node and Explorer are set only on the outer adapter, so the asserts show that both
			// setters pass through the decorator to the inner command, and that Name is read from
			// it.
			var adapter = new NodeCommandAdapter(new CommandDecoratorAdapter(inner));
			adapter.Node = explorer.Selection[0];
			adapter.Explorer = explorer;
			Assert.Same(explorer.Selection[0], inner.Node);
			Assert.Same(explorer, inner.Explorer);
			Assert.Same(explorer, adapter.Explorer);
			Assert.Equal("record", adapter.Name);

			var collection = new CollectionCommand();
			var collectionAdapter = new NodeCollectionCommandAdapter(new CommandDecoratorAdapter(collection));
			collectionAdapter.NodeCollection = explorer.Selection;
			Assert.Same(explorer.Selection, collection.NodeCollection);
		}

		[Fact]
		public void CheckableCommandReportsItsStateForTheExplorer()
		{
			var command = new SelectionCheckedCommand();
			int changed = 0;
			command.CheckedChanged += (s, e) => changed++;
			command.Explorer = new TestExplorer();
			// An explorer with nothing selected leaves Checked false, so no change is raised; "a"
			// makes it true and raises once; "b" keeps it true and raises nothing.
			Assert.Equal(0, changed);
			command.Explorer = new TestExplorer("a");
			Assert.Equal(1, changed);
			Assert.True(command.Checked);
			command.Explorer = new TestExplorer("b");
			Assert.Equal(1, changed);
		}

		[Fact]
		public void BackgroundRunnerRunsOnAnotherThreadAndReportsProgress()
		{
			var runner = new BackgroundCommandRunner();
			var command = new BlockingCommand(runner) { Blocks = false };
			int progress = 0;
			RunWorkerCompletedEventArgs completed = null;
			runner.ProgressChanged += (s, e) => progress = e.ProgressPercentage;
			runner.RunWorkerCompleted += (s, e) => completed = e;
			new QueueContext().Run(() => runner.ExecuteCommand(command), () => completed != null);
			// Execute stores its own thread id, which must differ from the test thread's.
			Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, command.ThreadId);
			Assert.Equal(42, progress);
			Assert.False(completed.Cancelled);
			// RunningCommand is cleared by the time RunWorkerCompleted has been raised.
			Assert.Null(runner.RunningCommand);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void BackgroundRunnerCancelsWithOrWithoutRollback(bool rollback)
		{
			var runner = new BackgroundCommandRunner();
			var command = new BlockingCommand(runner);
			RunWorkerCompletedEventArgs completed = null;
			runner.RunWorkerCompleted += (s, e) => completed = e;
			new QueueContext().Run(() =>
			{
				runner.ExecuteCommand(command);
				// Waiting for Started makes sure Execute is already blocking before the cancel is
				// sent; the 10 second bound keeps a hung worker from stalling the test.
				Assert.True(command.Started.Wait(10000));
				// Cancel and Stop both end with Cancelled set, but only Cancel makes
				// RollbackRequested true, which BlockingCommand.Cancel samples.
				if (rollback) runner.Cancel(); else runner.Stop();
			}, () => completed != null);
			Assert.True(completed.Cancelled);
			Assert.Equal(rollback, command.RollbackSeen);
		}

		[Fact]
		public void BackgroundRunnerRaisesItsEventsThroughTheSynchronizer()
		{
			var runner = new BackgroundCommandRunner();
			var synchronizer = new CountingSynchronizer();
			runner.Synchronizer = synchronizer;
			bool done = false;
			runner.RunWorkerCompleted += (s, e) => done = true;
			new QueueContext().Run(() => runner.ExecuteCommand(new BlockingCommand(runner) { Blocks = false }), () => done);
			// The expected 2 is the one ProgressChanged from the report of 42 plus the one
			// RunWorkerCompleted, each sent through Invoke because InvokeRequired is always true.
			Assert.Equal(2, synchronizer.Invoked);
		}

		[Fact]
		public void FilterEventArgsTellWhichFiltersChanged()
		{
			Predicate<TraversalNode> one = n => true;
			Predicate<TraversalNode> other = n => false;
			Assert.True(new FilterEventArgs(one).IsFilterChanged(one));
			Assert.False(new FilterEventArgs(one).IsFilterChanged(other));
			// With several filters, any one of them counts as changed.
			Assert.True(new FilterEventArgs(new[] { one, other }).IsFilterChanged(other));
		}

		private class TestExplorer : Explorer
		{
			public TestExplorer(params string[] selected)
			{
				Selection = selected.Select(name => (TraversalNode)new ItemNode(new Item(name, 0))).ToList();
			}

			public readonly List<TraversalNode> Selection;
			private readonly BackgroundCommandRunner mRunner = new BackgroundCommandRunner();

			/// <summary>
			/// The three flags are ignored; every query answers from the Selection list as it
			/// stands.
			/// </summary>
			public TraversalNode[] GetSelectedNodes(bool onlyMaxNodes, bool excludeSceneXRefNodes, bool excludeRootNodes) { return Selection.ToArray(); }
			public int GetSelectedNodeCount(bool onlyMaxNodes, bool excludeSceneXRefNodes, bool excludeRootNodes) { return Selection.Count; }
			public bool HasSelectedNodes(bool onlyMaxNodes, bool excludeSceneXRefNodes, bool excludeRootNodes) { return Selection.Count > 0; }
			public bool IsNodeSelected(TraversalNode node) { return Selection.Contains(node); }
			public void SelectNode(TraversalNode node) { Selection.Add(node); }
			public void DeselectNode(TraversalNode node) { Selection.Remove(node); }
			public void SelectNodes(IEnumerable<TraversalNode> nodeList) { Selection.AddRange(nodeList); }
			public void DeselectNodes(IEnumerable<TraversalNode> nodeList) { Selection.RemoveAll(nodeList.Contains); }
			public void SetSelectedNodes(IEnumerable<TraversalNode> nodeList) { Selection.Clear(); Selection.AddRange(nodeList); }
			public void ClearNodeSelection() { Selection.Clear(); }
			/// <summary>
			/// The first selected node, or null when nothing is selected.
			/// </summary>
			public TraversalNode FocusedNode { get { return Selection.FirstOrDefault(); } }
			public BackgroundCommandRunner BackgroundCommandRunner { get { return mRunner; } }
			public DataFacade DataFacade { get { return null; } }
			public string ExplorerName { get { return "test"; } }
			public void FocusAndRename(int refID) {}
			public void FindSelected() {}
		}

		private class RecordingNodeCommand : NodeCommand
		{
			public readonly List<string> Executed = new List<string>();
			public string CancelAt;
			public BackgroundCommandRunner Runner;
			public bool Canceled;

			public override TraversalNode Node { get; set; }
			public override string Name { get { return "record"; } }
			public override bool Cancelable { get { return true; } }
			/// <summary>
			/// Rejecting the node named "skip" lets the iterative test see one node passed over.
			/// </summary>
			public override bool IsValid() { return ((ItemNode)Node).Item.Name != "skip"; }
			public override void Cancel() { Canceled = true; }

			public override void Execute()
			{
				string name = ((ItemNode)Node).Item.Name;
				Executed.Add(name);
				// Runner must be set before CancelAt matches, or this line hits a null reference.
				if (name == CancelAt) Runner.Cancel();
			}
		}

		private class CollectionCommand : NodeCollectionCommand
		{
			public override ICollection<TraversalNode> NodeCollection { get; set; }
			public override TraversalNode Node { get; set; }
			public override string Name { get { return "collection"; } }
			public override bool Cancelable { get { return false; } }
			public override bool IsValid() { return true; }
			public override void Execute() {}
			public override void Cancel() {}
		}

		private class SelectionCheckedCommand : CheckableCommand
		{
			public override string Name { get { return "checked"; } }
			public override void Execute() {}
			/// <summary>
			/// Checked follows whether the current explorer has any selected node.
			/// </summary>
			protected override bool IsChecked() { return Explorer.HasSelectedNodes(false, false, false); }
		}

		/// <summary>Reports 42, then waits for Cancel unless Blocks is false.</summary>
		private class BlockingCommand : Command
		{
			public BlockingCommand(BackgroundCommandRunner runner) { mRunner = runner; }

			private readonly BackgroundCommandRunner mRunner;
			private readonly ManualResetEventSlim mCanceled = new ManualResetEventSlim();
			public readonly ManualResetEventSlim Started = new ManualResetEventSlim();
			public bool Blocks = true;
			public int ThreadId;
			public bool RollbackSeen;

			public override string Name { get { return "block"; } }
			public override bool Cancelable { get { return true; } }
			public override bool IsValid() { return true; }

			public override void Execute()
			{
				ThreadId = Thread.CurrentThread.ManagedThreadId;
				mRunner.ReportProgress(42);
				Started.Set();
				// Without a Cancel within 10 seconds the wait returns false and the assert fails
				// on the worker thread.
				if (Blocks) Assert.True(mCanceled.Wait(10000));
			}

			public override void Cancel()
			{
				// Read at cancel time, while the runner still holds the rollback request for this
				// cancel.
				RollbackSeen = mRunner.RollbackRequested;
				mCanceled.Set();
			}
		}

		private class CountingSynchronizer : ISynchronizeInvoke
		{
			public int Invoked;
			/// <summary>
			/// Always true, so every event the runner raises goes through Invoke.
			/// </summary>
			public bool InvokeRequired { get { return true; } }
			/// <summary>
			/// Counts the call, then runs the delegate at once on the calling thread and returns
			/// its result.
			/// </summary>
			public object Invoke(Delegate method, object[] args) { Invoked++; return method.DynamicInvoke(args); }
			/// <summary>
			/// Only InvokeRequired and Invoke are needed here, so the asynchronous pair throws.
			/// </summary>
			public IAsyncResult BeginInvoke(Delegate method, object[] args) { throw new NotSupportedException(); }
			public object EndInvoke(IAsyncResult result) { throw new NotSupportedException(); }
		}
	}
}
