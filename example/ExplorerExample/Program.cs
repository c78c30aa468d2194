/*
 * Example: lists a folder tree through ExplorerFramework, sorted by name, optionally filtered to
 * the names that contain a text and the folders above them.
 * Usage: ExplorerExample <folder> [text]
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using ExplorerFramework;

namespace ExplorerExample
{
	/// <summary>
	/// Nodes are identified by full path. Equals and GetHashCode both use it, so two nodes for the
	/// same path count as equal even when each traversal run builds new instances.
	/// </summary>
	public class FileNode : TraversalNode
	{
		public FileNode(FileSystemInfo info)
		{
			Info = info;
		}

		public readonly FileSystemInfo Info;

		/// <summary>
		/// The ID is the path's string hash cast to uint, so the same path gives the same ID within
		/// one process.
		/// </summary>
		public override uint AnimatableID() { return (uint)Info.FullName.GetHashCode(); }
		public override bool Equals(object other) { var node = other as FileNode; return node != null && node.Info.FullName == Info.FullName; }
		public override int GetHashCode() { return Info.FullName.GetHashCode(); }
	}

	/// <summary>Makes new nodes for the folder and its contents on every run.</summary>
	public class FolderTraversal : Traversal
	{
		public FolderTraversal(DirectoryInfo root) { mRoot = root; }

		private readonly DirectoryInfo mRoot;

		protected override TraversalNode GetRootNode() { return new FileNode(mRoot); }

		public override void UpdateChildList(TraversalNode parent)
		{
			// Children are cleared first, so calling this again for the same parent does not add
			// duplicates.
			parent.Children.Clear();
			var folder = ((FileNode)parent).Info as DirectoryInfo;
			// A file has no children, so its list stays empty.
			if (folder == null) return;
			// Folders come before files. The Cast gives both arrays a common element type so
			// Concat can join them.
			foreach (FileSystemInfo info in folder.GetDirectories().Cast<FileSystemInfo>().Concat(folder.GetFiles()))
			{
				parent.Children.Add(new FileNode(info));
			}
		}
	}

	public class NameProperty : GenericPropertyDescriptor<FileNode, string>
	{
		public NameProperty() : base("Name") {}
		protected override object DoGetValue(FileNode node) { return node.Info.Name; }
		protected override void DoSetValue(FileNode node, string value) { throw new NotSupportedException(); }
	}

	public class LengthProperty : GenericPropertyDescriptor<FileNode, long>
	{
		public LengthProperty() : base("Length") {}
		/// <summary>
		/// A folder reports a length of 0.
		/// </summary>
		protected override object DoGetValue(FileNode node) { var file = node.Info as FileInfo; return file != null ? file.Length : 0L; }
		protected override void DoSetValue(FileNode node, long value) { throw new NotSupportedException(); }
	}

	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 1 || args.Length > 2)
			{
				Console.Error.WriteLine("usage: ExplorerExample <folder> [text]");
				return 2;
			}
			var root = new DirectoryInfo(args[0]);
			if (!root.Exists)
			{
				Console.Error.WriteLine("error: no such folder: " + args[0]);
				return 1;
			}

			var registry = new PropertyRegistry();
			var name = new NameProperty();
			var length = new LengthProperty();
			registry.AddProperty(name);
			registry.AddProperty(length);
			var facade = new DataFacade("files", new FolderTraversal(root), registry);
			if (args.Length == 2)
			{
				var filter = new ConditionFilterItem
				{
					Property = name,
					Comparison = ComparisonRegistry.GeneralRegistry.GetComparisons(typeof(string)).OfType<StringContainsComparison>().First(),
					ReferenceValue = args[1],
				};
				facade.FilterModel.AddFilter(filter);
				filter.Enabled = true;
			}

			// The facade starts out dirty with an empty list. This call runs the traversal and
			// applies the filter, and it must happen before Count or the indexer are read.
			facade.ResetTraversalList();
			// After this sort, a later reset would reapply it, because ApplyFilter sorts again
			// whenever a sort is stored.
			facade.ApplySort(name, ListSortDirection.Ascending);
			// Example: root "C:\data\" becomes "C:\data", so "C:\data\a.txt" is cut to "\a.txt"
			// and then to "a.txt". The root itself is cut to an empty string and is printed as
			// ".".
			string rootPath = root.FullName.TrimEnd(Path.DirectorySeparatorChar);
			for (int i = 0; i < facade.Count; i++)
			{
				var node = (FileNode)facade[i];
				string path = node.Info.FullName.Substring(rootPath.Length).TrimStart(Path.DirectorySeparatorChar);
				Console.WriteLine("{0,4} {1,10} {2}", i, length.GetValue(node), path.Length == 0 ? "." : path);
			}
			// The count includes the root and any parent folders kept above matching names.
			Console.WriteLine("{0} nodes", facade.Count);
			return 0;
		}
	}
}
