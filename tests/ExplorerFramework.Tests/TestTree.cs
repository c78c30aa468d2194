// The explorer's part in the tests: plain data items, nodes and a traversal that wrap them, and
// property descriptors over the nodes.
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using System.Threading;
using Xunit;

namespace ExplorerFramework.Tests
{
	/// <summary>
	/// Plain data with public fields that tests change directly; the traversal reads Children again
	/// on each run.
	/// </summary>
	public class Item
	{
		public Item(string name, int size, params Item[] children)
		{
			Name = name;
			Size = size;
			Children = new List<Item>(children);
		}

		public string Name;
		public int Size;
		public int Limit;
		public Color Color;
		public readonly List<Item> Children;

		/// <summary>root (a (a1), b) with sizes 4, 2, 2, 1.</summary>
		public static Item Sample()
		{
			return new Item("root", 4, new Item("a", 2, new Item("a1", 2)), new Item("b", 1));
		}
	}

	public class ItemNode : TraversalNode
	{
		public ItemNode(Item item)
		{
			Item = item;
		}

		public readonly Item Item;

		public override uint AnimatableID()
		{
			// Uses the item's hash code reinterpreted as unsigned.
			return (uint)Item.GetHashCode();
		}

		/// <summary>
		/// Nodes are equal when they wrap the same Item object, so a new node over a listed item
		/// equals the listed one, which FindByKey depends on.
		/// </summary>
		public override bool Equals(object other)
		{
			var node = other as ItemNode;
			return node != null && ReferenceEquals(node.Item, Item);
		}

		public override int GetHashCode()
		{
			return Item.GetHashCode();
		}
	}

	/// <summary>Wraps the items in new nodes on every run, as the explorer's traversals do.</summary>
	public class ItemTraversal : Traversal
	{
		public ItemTraversal(Item root)
		{
			mRoot = root;
		}

		protected override TraversalNode GetRootNode()
		{
			return new ItemNode(mRoot);
		}

		public override void UpdateChildList(TraversalNode parent)
		{
			// Clearing first and rebuilding from the item's current children makes items added
			// since the last run appear in the next one.
			parent.Children.Clear();
			foreach (Item child in ((ItemNode)parent).Item.Children)
			{
				parent.Children.Add(new ItemNode(child));
			}
		}

		private readonly Item mRoot;
	}

	public class NameProperty : GenericPropertyDescriptor<ItemNode, string>
	{
		public NameProperty() : base("Name") {}
		/// <summary>
		/// Each descriptor reads or writes one Item field through the node; the value is returned
		/// boxed.
		/// </summary>
		protected override object DoGetValue(ItemNode component) { return component.Item.Name; }
		protected override void DoSetValue(ItemNode component, string value) { component.Item.Name = value; }
	}

	public class SizeProperty : GenericPropertyDescriptor<ItemNode, int>
	{
		public SizeProperty() : base("Size") {}
		protected override object DoGetValue(ItemNode component) { return component.Item.Size; }
		protected override void DoSetValue(ItemNode component, int value) { component.Item.Size = value; }
	}

	public class LimitProperty : GenericPropertyDescriptor<ItemNode, int>
	{
		public LimitProperty() : base("Limit") {}
		protected override object DoGetValue(ItemNode component) { return component.Item.Limit; }
		protected override void DoSetValue(ItemNode component, int value) { component.Item.Limit = value; }
	}

	public class ColorProperty : GenericPropertyDescriptor<ItemNode, Color>
	{
		public ColorProperty() : base("Color") {}
		protected override object DoGetValue(ItemNode component) { return component.Item.Color; }
		protected override void DoSetValue(ItemNode component, Color value) { component.Item.Color = value; }
	}

	public static class Listing
	{
		public static string[] Names(IEnumerable<TraversalNode> nodes)
		{
			return nodes.Select(n => ((ItemNode)n).Item.Name).ToArray();
		}

		public static DataFacade Facade(Item root)
		{
			// The list is built once here so tests can index into it at once.
			var facade = new DataFacade("test", new ItemTraversal(root));
			facade.ResetTraversalList();
			return facade;
		}
	}

	/// <summary>
	/// A single-threaded context like a window's: what the background worker posts to it runs, in
	/// order, on the thread that calls Run, from start until done.
	/// </summary>
	public class QueueContext : SynchronizationContext
	{
		private readonly BlockingCollection<Action> mQueue = new BlockingCollection<Action>();

		public override void Post(SendOrPostCallback d, object state)
		{
			// Post only queues the callback; nothing runs until Run takes it off the queue.
			mQueue.Add(() => d(state));
		}

		public void Run(Action start, Func<bool> done)
		{
			var previous = Current;
			SetSynchronizationContext(this);
			try
			{
				start();
				Action action;
				while (!done())
				{
					// Waits up to ten seconds for each callback and fails the test if none
					// arrives, rather than hanging.
					Assert.True(mQueue.TryTake(out action, 10000), "nothing posted");
					action();
				}
			}
			finally
			{
				// Restores the caller's context even when start or a callback throws.
				SetSynchronizationContext(previous);
			}
		}
	}
}
