/*
 * Tests DataFacade, the list that flattens a traversal's tree into rows for bound views. It covers
 * pre-order listing with parent links, rebuilding, filtering with or without filtered nodes'
 * parents, sorting, searching, change events and the property registry describing nodes. Each test
 * starts from the four-node sample tree through Listing.Facade, which has already run
 * ResetTraversalList once. Later changes to data, filters or options show up only after another
 * ResetTraversalList; TraversalDirty only reports that one is due.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xunit;
using static ExplorerFramework.Tests.Listing;

namespace ExplorerFramework.Tests
{
	public class DataFacadeTests
	{
		[Fact]
		public void ListsTreeInPreOrderAndRebuildsWhenTheTraversalChanges()
		{
			Item root = Item.Sample();
			DataFacade facade = Facade(root);

			// Pre-order: a1's parent is a at index 1, and b's parent is the root.
			Assert.Equal(new[] { "root", "a", "a1", "b" }, Names(facade));
			Assert.Null(facade[0].ParentNode);
			Assert.Same(facade[1], facade[2].ParentNode);
			Assert.Same(facade[0], facade[3].ParentNode);
			Assert.True(facade.Contains(facade[2]));
			Assert.Equal(3, facade.IndexOf(facade[3]));
			var copy = new TraversalNode[5];
			// Copying at offset 1 into five slots leaves slot 0 null, hence the Skip(1).
			facade.CopyTo(copy, 1);
			Assert.Equal(new[] { "root", "a", "a1", "b" }, Names(copy.Skip(1)));

			IList list = facade;
			// Through IList the facade is read-only; every mutation throws.
			Assert.Throws<NotSupportedException>(() => list.Add(facade[0]));
			Assert.Throws<NotSupportedException>(() => list.Remove(facade[0]));
			Assert.Throws<NotSupportedException>(() => list[0] = facade[1]);

			int dirty = 0;
			facade.TraversalDirty += (s, e) => dirty++;
			// Changing the data alone alters nothing. The node's TraversalChanged raises
			// TraversalDirty once, and b1 appears only after the reset.
			root.Children[1].Children.Add(new Item("b1", 0));
			facade[3].RaiseTraversalChanged();
			Assert.Equal(1, dirty);
			facade.ResetTraversalList();
			Assert.Equal(new[] { "root", "a", "a1", "b", "b1" }, Names(facade));

			// Leaving out the root keeps its descendants listed.
			facade.IncludeTraversalRoot = false;
			facade.ResetTraversalList();
			Assert.Equal(new[] { "a", "a1", "b", "b1" }, Names(facade));

			TraversalNode released = facade[1];
			// Releasing empties the list and cuts the released nodes' parent links; a reset
			// rebuilds four nodes, still without the root.
			facade.ReleaseTraversalNodes();
			Assert.Empty(facade);
			Assert.Null(released.ParentNode);
			facade.ResetTraversalList();
			Assert.Equal(4, facade.Count);

			facade.Dispose();
			Assert.True(facade.IsDisposed);
			// After Dispose the facade reports itself empty.
			Assert.Empty(facade);
		}

		[Fact]
		public void FiltersTheListWithItsParents()
		{
			DataFacade facade = Facade(Item.Sample());
			// Only a1 contains "1"; with filtered parents included, its ancestors a and root
			// follow it in the list.
			var hasOne = new ConditionFilterItem { Property = new NameProperty(), Comparison = new StringContainsComparison(), ReferenceValue = "1", Enabled = true };
			facade.FilterModel.AddFilter(hasOne);
			facade.ResetTraversalList();
			Assert.Equal(new[] { "a1", "a", "root" }, Names(facade));

			facade.IncludeFilteredParents = false;
			facade.ResetTraversalList();
			Assert.Equal(new[] { "a1" }, Names(facade));
			TraversalNode hidden = facade[0].ParentNode;
			// With parents excluded, a is not listed: its CachedListIndex is -1 and PassedFilter
			// false, while a1 sits at index 0.
			Assert.Equal(-1, hidden.CachedListIndex);
			Assert.False(hidden.PassedFilter);
			Assert.Equal(0, facade[0].CachedListIndex);

			var hasA = new ConditionFilterItem { Property = new NameProperty(), Comparison = new StringContainsComparison(), ReferenceValue = "a", Enabled = true };
			// Both filters must pass, and only a1 holds both "1" and "a". Under PassAny, a passes
			// too.
			facade.FilterModel.AddFilter(hasA);
			facade.ResetTraversalList();
			Assert.Equal(new[] { "a1" }, Names(facade));
			facade.FilterModel.FilterMode = FilterMode.PassAny;
			facade.ResetTraversalList();
			Assert.Equal(new[] { "a", "a1" }, Names(facade));

			// Ignoring filters, or disabling every filter, lists all four nodes again.
			facade.IgnoreFilters = true;
			facade.ResetTraversalList();
			Assert.Equal(4, facade.Count);
			facade.IgnoreFilters = false;
			facade.FilterModel.DisableFilterList(new IFilterItem[] { hasOne, hasA });
			facade.ResetTraversalList();
			Assert.Equal(4, facade.Count);
		}

		[Fact]
		public void OtherFilterItemsHideTheNodesTheyMatch()
		{
			DataFacade facade = Facade(Item.Sample());
			facade.IncludeFilteredParents = false;
			// These filter items hide the nodes they match: the predicate hides b, size 4 hides
			// root, and the name list hides a1 ("zz" matches nothing), so only a remains.
			var items = new IFilterItem[]
			{
				new PredicateFilterItem(n => ((ItemNode)n).Item.Name == "b"),
				new PropertyEqualsFilterItem(new SizeProperty(), 4),
				new PropertyAnyFilterItem(new NameProperty(), new[] { "a1", "zz" }),
			};
			foreach (var item in items) facade.FilterModel.AddFilter(item);
			facade.FilterModel.EnableFilterList(items);
			facade.ResetTraversalList();
			Assert.Equal(new[] { "a" }, Names(facade));
		}

		[Fact]
		public void EditingAReferenceValueMarksTheFilterDirty()
		{
			DataFacade facade = Facade(Item.Sample());
			var range = new DecimalRange { Minimum = 1, Maximum = 2 };
			var tolerance = new ColorTolerance();
			// A size range of 1 to 2 passes a, a1 and b; root (size 4) is listed only as their
			// parent. byColor is never enabled.
			var bySize = new ConditionFilterItem { Property = new SizeProperty(), Comparison = new DecimalInRangeComparison(), ReferenceValue = range, Enabled = true };
			var byColor = new ConditionFilterItem { Property = new ColorProperty(), Comparison = new ColorMatchComparison(), ReferenceValue = tolerance };
			facade.FilterModel.AddFilter(bySize);
			facade.FilterModel.AddFilter(byColor);
			facade.ResetTraversalList();
			Assert.Equal(new[] { "a", "a1", "b", "root" }, Names(facade));

			int dirty = 0;
			facade.TraversalDirty += (s, e) => dirty++;
			// Editing the range object itself raises TraversalDirty; after the reset only b (size
			// 1) passes, with root as its parent.
			range.Maximum = 1;
			Assert.Equal(1, dirty);
			facade.ResetTraversalList();
			Assert.Equal(new[] { "b", "root" }, Names(facade));
			// The tolerance of the disabled colour filter still raises TraversalDirty.
			tolerance.Tolerance = 3;
			Assert.Equal(2, dirty);
		}

		[Fact]
		public void SortsByOneOrSeveralProperties()
		{
			Item root = Item.Sample();
			DataFacade facade = Facade(root);
			var log = new List<string>();
			facade.ListChanged += (s, e) => log.Add(e.ListChangedType.ToString());
			facade.ApplySort(new NameProperty(), ListSortDirection.Descending);
			Assert.Equal(new[] { "root", "b", "a1", "a" }, Names(facade));
			// After sorting, each CachedListIndex equals the node's new position, and bound views
			// get a single Reset.
			Assert.Equal(new[] { 0, 1, 2, 3 }, facade.Select(n => n.CachedListIndex));
			Assert.Equal(new[] { "Reset" }, log);

			facade.ApplySort(new ListSortDescriptionCollection(new[]
			{
				new ListSortDescription(new SizeProperty(), ListSortDirection.Ascending),
				new ListSortDescription(new NameProperty(), ListSortDirection.Descending),
			}));
			// Size ascending first; the tie between a and a1 (both 2) is broken by name
			// descending, so a1 comes before a.
			Assert.Equal(new[] { "b", "a1", "a", "root" }, Names(facade));

			// A null value sorts before any other, whichever side of the comparison it is on.
			root.Children[0].Name = null;
			facade.ApplySort(new NameProperty(), ListSortDirection.Ascending);
			Assert.Equal(new[] { null, "a1", "b", "root" }, Names(facade));

			// A rebuilt and filtered list keeps the sort.
			facade.FilterModel.AddFilter(new PropertyEqualsFilterItem(new NameProperty(), "b") { Enabled = true });
			// The node renamed to null raises the change so that the reset rebuilds; the filter
			// then hides b and the null-first sort stays in place.
			facade[0].RaiseTraversalChanged();
			facade.ResetTraversalList();
			Assert.Equal(new[] { null, "a1", "root" }, Names(facade));
		}

		[Fact]
		public void SearchesByPropertyPredicateAndKey()
		{
			Item root = Item.Sample();
			DataFacade facade = Facade(root);
			// Find by property returns the list index, 2 for a1, or -1 when no node matches.
			Assert.Equal(2, facade.Find(new NameProperty(), "a1"));
			Assert.Equal(-1, facade.Find(new NameProperty(), "zz"));
			Predicate<TraversalNode> sizeTwo = n => ((ItemNode)n).Item.Size == 2;
			Assert.Equal(new[] { "a", "a1" }, Names(facade.FindAll(sizeTwo)));
			// FindIndexList returns every matching index, FindIndex the first, and Find the first
			// node.
			Assert.Equal(new[] { 1, 2 }, facade.FindIndexList(sizeTwo));
			Assert.Equal(1, facade.FindIndex(sizeTwo));
			Assert.Equal("a", ((ItemNode)facade.Find(sizeTwo)).Item.Name);

			TraversalNode b = facade[3];
			facade.FilterModel.AddFilter(new PropertyEqualsFilterItem(new NameProperty(), "b") { Enabled = true });
			facade.ResetTraversalList();
			Assert.DoesNotContain("b", Names(facade));
			// FindByKey also finds b, which the filter hides. It matches by ItemNode equality,
			// that is, the same Item object, so a new Item named "b" finds nothing.
			Assert.Same(b, facade.FindByKey(new ItemNode(root.Children[1])));
			Assert.Null(facade.FindByKey(new ItemNode(new Item("b", 1))));
		}

		[Fact]
		public void TellsBoundViewsOfChanges()
		{
			DataFacade facade = Facade(Item.Sample());
			var log = new List<string>();
			ListChangedEventHandler handler = (s, e) => log.Add(e.ListChangedType == ListChangedType.ItemChanged ? "ItemChanged " + e.NewIndex : e.ListChangedType.ToString());
			facade.ListChanged += handler;
			facade.ListResetting += (s, e) => log.Add("Resetting");

			facade[2].RaiseNodePropertyChanged();
			facade.ResetTraversalList();
			facade.PropertyRegistry.AddProperty(new NameProperty());
			// A listed node's change is reported as ItemChanged at its index. A reset reports
			// Resetting then Reset, and a new property reports PropertyDescriptorAdded.
			Assert.Equal(new[] { "ItemChanged 2", "Resetting", "Reset", "PropertyDescriptorAdded" }, log);

			log.Clear();
			facade.ListChanged -= handler;
			facade[2].RaiseNodePropertyChanged();
			facade.ResetTraversalList();
			facade.PropertyRegistry.AddProperty(new SizeProperty());
			// With the ListChanged handler removed, only the separate ListResetting event is still
			// logged.
			Assert.Equal(new[] { "Resetting" }, log);

			facade.ListChanged += handler;
			facade.FilterModel.AddFilter(new PropertyEqualsFilterItem(new NameProperty(), "b") { Enabled = true });
			facade.ResetTraversalList();
			log.Clear();
			int dirty = 0;
			facade.TraversalDirty += (s, e) => dirty++;
			// With a filter active, a node change raises no ItemChanged; TraversalDirty asks for a
			// rebuild instead.
			facade[1].RaiseNodePropertyChanged();
			Assert.Empty(log);
			Assert.Equal(1, dirty);
			// Keeps the facade reachable until the assertions are done.
			GC.KeepAlive(facade);
		}

		[Fact]
		public void DescribesNodePropertiesThroughTheRegistry()
		{
			var facade = new DataFacade();
			PropertyRegistry registry = facade.PropertyRegistry;
			// A new facade's registry already describes ID and ParentID.
			Assert.Equal(new[] { "ID", "ParentID" }, registry.GetCollection().Cast<PropertyDescriptor>().Select(p => p.Name).OrderBy(n => n));
			var log = new List<string>();
			facade.PropertyRegistryChanged += (s, e) => log.Add(e.ListChangedType.ToString());

			var inner = new DisposableNameProperty();
			var adapter = new PropertyDescriptorDecoratorAdapter(inner);
			registry.AddProperty(new NameProperty());
			registry.AddProperty(adapter);
			// Adding a descriptor with an existing name replaces it, reported as Changed after the
			// first Added.
			Assert.Same(adapter, registry.GetProperty("Name"));
			Assert.Equal(new[] { "ID", "Name", "ParentID" }, facade.GetItemProperties(null).Cast<PropertyDescriptor>().Select(p => p.Name).OrderBy(n => n));
			registry.RemoveProperty("Name");
			Assert.Equal(new[] { "PropertyDescriptorAdded", "PropertyDescriptorChanged", "PropertyDescriptorDeleted" }, log);
			// Removing the adapter disposes the descriptor it wraps.
			Assert.True(inner.Disposed);
			Assert.Null(registry.GetProperty("Name"));

			var node = new ItemNode(new Item("a", 1));
			Assert.Equal("a", adapter.GetValue(node));
			// After removal the adapter still forwards values. Setting an int leaves the string
			// Name unchanged, while a string is written through.
			adapter.SetValue(node, 5);
			Assert.Equal("a", node.Item.Name);
			adapter.SetValue(node, "c");
			Assert.Equal("c", node.Item.Name);
			GC.KeepAlive(facade);
		}

		/// <summary>
		/// Records its disposal so the test can see that removing the adapter disposes it.
		/// </summary>
		private class DisposableNameProperty : NameProperty, IDisposable
		{
			public bool Disposed;
			public void Dispose() { Disposed = true; }
		}
	}
}
