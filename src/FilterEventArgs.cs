using System;
using System.Collections.Generic;

using CSharpUtilities;


namespace ExplorerFramework {
  /// <summary>Represents the arguments for the FilterChanged event.</summary>
  public class FilterEventArgs : EventArgs {

    /// <summary>Initializes a new instance of the FilterEventArgs class using the specified filter.</summary>
    /// <param name="filter">An individual filter to handle.</param>
    public FilterEventArgs(Predicate<TraversalNode> filter) {
      // A single filter is wrapped in a new one-element list so FilterList and IsFilterChanged
      // treat both constructors alike.
      List<Predicate<TraversalNode>> filterList = new List<Predicate<TraversalNode>>();
      filterList.Add(filter);
      mFilterList = filterList;
    }

    /// <summary>Initializes a new instance of the FilterEventArgs class using the specified list of filters.</summary>
    /// <param name="filterList">The list of filters to handle.</param>
    public FilterEventArgs(ICollection<Predicate<TraversalNode>> filterList) {
      // The caller's collection is kept by reference, so later changes to it show through
      // FilterList and IsFilterChanged. A null list makes IsFilterChanged throw.
      mFilterList = filterList;
    }

    /// <summary>Gets the collection of filters to check.</summary>
    public ICollection<Predicate<TraversalNode>> FilterList {
      get { return mFilterList; }
    }

    /// <summary>Returns a value indicating whether the filter has been changed.</summary>
    /// <param name="filter">The filter to test.</param>
    /// <returns>True if this is a filter to handle.</returns>
    public bool IsFilterChanged(Predicate<TraversalNode> filter) {
      // Delegates compare by target and method, so a separately created delegate for the same
      // method and instance still matches.
      return mFilterList.Contains(filter);
    }

    private readonly ICollection<Predicate<TraversalNode>> mFilterList;
  }
}
