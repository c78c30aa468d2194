using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using CSharpUtilities;

namespace ExplorerFramework
{
    /// <summary>
    /// A facade around a (hierarchical) TraversalNode data model that
    /// supports property change data-binding and filtering, sorting etc.
    /// </summary>
    public class DataFacade: IBindingList, IList, ICollection, IEnumerable, ITypedList, IEnumerable<TraversalNode>, IDisposable
    {
        #region Interfaces

        /// <summary>
        /// Resets (recalculates) the traversal list.
        /// </summary>
        public void ResetTraversalList()
        {
            try
            {
                // While this flag is set, HandleNodePropertyChanged ignores node changes, so
                // binding and rebuilding nodes raises no item events in the middle of a reset. The
                // finally block clears it even when the traversal or a listener throws.
                mIsResettingTraversalList = true;

                // ListResetting goes out before the old list is dropped, so listeners can still
                // read the current nodes.
                OnListResetting();

                List<TraversalNode> oldTraversalNodeList = null;
                TraversalNode oldCurrentRootNode         = null;

                // When only the filter is dirty, the traversal is not rerun. ApplyFilter below
                // rebuilds just the filtered view from the existing nodes.
                if (this.DataModelDirty)
                {
                    oldTraversalNodeList = mTraversalNodeList;
                    mTraversalNodeList   = null;
                    mFilteredList        = null;

                    mNodeIndex.Clear();

                    if (null != this.Traversal)
                    {
                        // The root is read before RunTraversal so that it can be discarded after
                        // listeners have been told of the reset.
                        oldCurrentRootNode = this.Traversal.CurrentRootNode;

                        mTraversalNodeList = this.Traversal.RunTraversal();
                        // Nodes are bound before the root is removed, so an excluded root is still
                        // subscribed and still indexed for FindByKey.
                        mTraversalNodeList.ForEach(BindNode);

                        if (!IncludeTraversalRoot)
                        {
                            mTraversalNodeList.Remove(this.Traversal.CurrentRootNode);
                        }
                    }
                    else
                    {
                        // Without a traversal the list becomes empty rather than null, so Count,
                        // the indexer and enumeration keep working.
                        mTraversalNodeList = new List<TraversalNode> ( );
                    }

                    // A new traversal list always makes the filtered view stale, so ApplyFilter
                    // below cannot return early after a rebuild.
                    mFilteredListDirty     = true;
                    this.DataModelDirty = false;
                }

                ApplyFilter( );

                // The Reset sent to ListChanged subscribers goes out before the public ListReset
                // event. Both are raised after the new list is in place.
                DelegateCaller.Call(mListResetChanged, this, new ListChangedEventArgs(ListChangedType.Reset, 0));
                RaiseListReset();

                // Old nodes are discarded only after both reset events, so handlers can still
                // reach them while they react to the reset.
                if (null != oldTraversalNodeList)
                    oldTraversalNodeList.ForEach(DiscardNode );

                // This is done separately because the root may not be in the old list when it was
                // excluded. A null root is ignored by DiscardNode.
                DiscardNode(oldCurrentRootNode);
            }
            finally
            {
                mIsResettingTraversalList = false;
            }
        }

        /// <summary>
        /// Applies the specified sort specification.
        /// </summary>
        /// <param name="sorts"></param>
        public void ApplySort(ListSortDescriptionCollection sorts)
        {
            // Storing the specification makes IsSorted true. SortDirection and SortProperty report
            // only its first entry.
            mSortSpecification = sorts;

            // This sorts the list now in view in place: the filtered list when a filter is active,
            // otherwise the full list. List.Sort is not stable, so nodes that compare equal may
            // swap places.
            GetTraversalList( ).Sort(new PropertySortComparer(mSortSpecification));

            // The nodes have moved, so their cached positions are renumbered and bound views are
            // told to reread the list.
            CacheTraversalListIndices();
            DelegateCaller.Call(mListResetChanged, this, new ListChangedEventArgs(ListChangedType.Reset, 0));
        }

        /// <summary>
        /// Sorts the list by a single property in the given direction.
        /// </summary>
        /// <param name="property">The property to sort by.</param>
        /// <param name="direction">The sort direction.</param>
        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            // Single-property sorting is expressed as a one-entry specification, so both overloads
            // take the same path.
            var sorts = new ListSortDescriptionCollection(new[] { new ListSortDescription(property, direction) });

            ApplySort(sorts);
        }

        #endregion

        #region 01-Construction/Destruction

        /// <summary>
        /// Convenience constructor. Calls DataFacade(string, TraversalNode, PropertyRegistry)
        /// </summary>
        public DataFacade()
            : this("DataFacade", null, new PropertyRegistry())
        {
        }

        /// <summary>
        /// Convenience constructor. Calls DataFacade(string, TraversalNode, PropertyRegistry)
        /// </summary>
        public DataFacade(string      name,
                          Traversal traversal)
            : this(name, traversal, new PropertyRegistry())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataFacade"/> class.
        /// </summary>
        /// <param name="name">The name identifying the data facade.</param>
        /// <param name="traversal">The traversal describing hierarchical data relationships.</param>
        /// <param name="properties">Extra, calculated properties.</param>
        public DataFacade(string              name,
                          Traversal traversal,
                          PropertyRegistry    properties )
        {
            Name              = name;
            this.Traversal    = traversal;
            // The setter subscribes to RegistryChanged, so registry changes reach ListChanged
            // subscribers through PropertyRegistryChanged.
            this.PropertyRegistry = properties;
            // Field initializers run before this body, so mFilterModel already holds the default
            // FilterModel that is hooked here.
            mFilterModel.PropertyChanged += HandleFilterChanged;
        }

        ~DataFacade()
        {
            Dispose(false);
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="DataFacade"/> instance is reclaimed by garbage collection.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is disposed; otherwise, <c>false</c>.
        /// </value>
        public bool IsDisposed
        {
            get { return mDisposed; }
        }

        /// <summary>
        /// Releases the traversal nodes if any, normally to save memory,
        /// however not by using the IDisposable pattern, because they
        /// might have helper objects.
        /// </summary>
        public void ReleaseTraversalNodes()
        {
            // ApplyFilter reattaches this handler. Marking the filtered list dirty makes sure it
            // runs again after a rebuild.
            if (FilterModel != null)
            {
                FilterModel.PropertyChanged -= HandleFilterChanged;
                FilteredListDirty = true;
            }
            mNodeIndex.Clear();
            if (null != mTraversalNodeList)
            {
                mTraversalNodeList.ForEach(DiscardNode);
                // The list is cleared in place rather than set to null. With the filtered list
                // gone, GetTraversalList then serves an empty list instead of null.
                mTraversalNodeList.Clear();
            }
            mFilteredList = null;
            // This forces the next ResetTraversalList to rerun the traversal, because the released
            // nodes can no longer be reused.
            DataModelDirty = true;
        }

        #endregion

        #region 02-Properties

        /// <summary>
        /// Gets the name of the key field, used for finding nodes by key id.
        /// </summary>
        /// <value>The name of the key field.</value>
        public string KeyFieldName
        {
            get { return PropertyRegistry.KeyFieldName; }
        }

        /// <summary>
        /// Gets the name of the parent field.
        /// </summary>
        /// <value>The name of the parent field.</value>
        public string ParentFieldName
        {
            get { return PropertyRegistry.ParentFieldName; }
        }

        /// <summary>
        /// Gets or sets the propert registry, a repository of automatically calculated node properties.
        /// </summary>
        /// <value>The property calculator.</value>
        public PropertyRegistry PropertyRegistry
        {
            get { return mPropertyRegistry; }
            set
            {
                if (mPropertyRegistry != null)
                {
                    mPropertyRegistry.RegistryChanged -= HandleRegistryChanged;
                }

                mPropertyRegistry = value;

                if (mPropertyRegistry != null)
                {
                    mPropertyRegistry.RegistryChanged += HandleRegistryChanged;
                }
            }
        }

        /// <summary>
        /// Handles the registry changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event argument.</param>
        public virtual void HandleRegistryChanged(object               sender,
                                                  ListChangedEventArgs e)
        {
            OnPropertyRegistryChanged(e);
        }

        /// <summary>
        /// Gets the filter.
        /// </summary>
        /// <value>The filter.</value>
        public FilterModel FilterModel
        {
            get
            {
                return mFilterModel;
            }
            set
            {
                if (mFilterModel != null)
                {
                    mFilterModel.PropertyChanged -= HandleFilterChanged;
                }
                mFilterModel = value;
                 if (mFilterModel != null)
                {
                    mFilterModel.PropertyChanged += HandleFilterChanged;
                }
                 FilteredListDirty = true;
            }
        }

        /// <summary>
        /// Gets a sort description, detailing the sorted properties and directions.
        /// </summary>
        /// <value>The sort description collection.</value>
        public ListSortDescriptionCollection SortDescriptions
        {
            get { return mSortSpecification; }
        }
        #endregion

        #region 03-Interface Implementations

        #region 01-IBindingList

        #region 12-Methods - Private Interface Implementations
        void IBindingList.AddIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        object IBindingList.AddNew()
        {
            throw new NotSupportedException();
        }

        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        void IBindingList.RemoveSort()
        {
        }

        #endregion

        #region 20-Properties

        /// <summary>
        /// Gets a value indicating whether editing this instance is allowed.
        /// </summary>
        /// <value>
        /// <c>true</c> if allow edit; otherwise, <c>false</c>.
        /// </value>
        public bool AllowEdit
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether insert is allowed.
        /// </summary>
        /// <value><c>true</c> if allow new; otherwise, <c>false</c>.</value>
        public bool AllowNew
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether removing is allowed.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if allow remove; otherwise, <c>false</c>.
        /// </value>
        public bool AllowRemove
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether this data store instance is sorted.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is sorted; otherwise, <c>false</c>.
        /// </value>
        public bool IsSorted
        {
            get { return null != mSortSpecification; }
        }

        /// <summary>
        /// Gets the sorting direction (default value if unsorted).
        /// </summary>
        /// <value>The sort direction.</value>
        public ListSortDirection SortDirection
        {
            get
            {
                // Only the first sort description is reported. Ascending is returned when no sort
                // is applied.
                return IsSorted ? mSortSpecification[0].SortDirection : (ListSortDirection.Ascending);
            }
        }

        /// <summary>
        /// Gets the property descriptor used to sort the list (null if unsorted).
        /// </summary>
        /// <value>The sort property.</value>
        public PropertyDescriptor SortProperty
        {
            get
            {
                return IsSorted ? mSortSpecification[0].PropertyDescriptor : null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance support change notification.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance supports change notification; otherwise, <c>false</c>.
        /// </value>
        public bool SupportsChangeNotification
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance supports searching.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance supports searching; otherwise, <c>false</c>.
        /// </value>
        public bool SupportsSearching
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance supports sorting.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance supports sorting; otherwise, <c>false</c>.
        /// </value>
        public bool SupportsSorting
        {
            get { return true; }
        }

        #endregion

        #region 22-Events

        /// <summary>
        /// Occurs when the TraversalNodeItem has changed.
        /// </summary>
        public event EventHandler<TraversalNodeItemChangedEventArgs> TraversalNodeItemChanged;

        /// <summary>
        /// Occurs when the list changes or an item in the list changes.
        /// </summary>
        public event ListChangedEventHandler ListChanged
        {
            // A single ListChanged subscription fans out to item changes, registry changes and
            // list resets. The remove accessor must mirror these three lines exactly.
            add
            {
                // The method group value.Invoke only converts because
                // TraversalNodeItemChangedEventArgs can be passed where ListChangedEventArgs is
                // expected. Removal matches because delegate equality compares target and method,
                // and both are the same here.
                TraversalNodeItemChanged   += value.Invoke;
                PropertyRegistryChanged        += value;
                mListResetChanged               += value;
            }
            remove
            {
                TraversalNodeItemChanged   -= value.Invoke;
                PropertyRegistryChanged        -= value;
                mListResetChanged               -= value;
            }
        }
        private event ListChangedEventHandler mListResetChanged;

        /// <summary>
        /// Occurs when the list has been recalculated, everyone need to take notice.
        /// </summary>
        public event ListChangedEventHandler ListReset;

        /// <summary>
        /// Occurs when the list is about to be recalculated, everyone need to take notice.
        /// </summary>
        public event EventHandler ListResetting;

        /// <summary>
        /// Occurs when the key calculator has changed.
        /// </summary>
        public event ListChangedEventHandler PropertyRegistryChanged;

        #endregion
#endregion

        #region 02-IList

        #region 12-Method - Private Interface Implementations
        int IList.Add(object value)
        {
            throw new NotSupportedException();
        }

        void IList.Clear()
        {
            throw new NotSupportedException();
        }

        void IList.Insert(int    index,
                          object value)
        {
            throw new NotSupportedException();
        }

        void IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        void IList.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region 13-Methods - Public

        /// <summary>
        /// Gets a value indicating whether the list contains the <see cref="TraversalNode"/> node.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public bool Contains(object value)
        {
            // A non-null value that is not a TraversalNode throws InvalidCastException. Contains
            // and IndexOf only see the filtered list when a filter is active.
            return GetTraversalList().Contains((TraversalNode) value);
        }

        /// <summary>
        /// Gets the index of the traversalNode in the list.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The value's index or -1 if not found.</returns>
        public int IndexOf(object value)
        {
            return GetTraversalList().IndexOf((TraversalNode) value);
        }

        #endregion

        #region 20-Properties

        /// <summary>
        /// Gets a value indicating whether this instance is a fixed size list.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is fixed size; otherwise, <c>false</c>.
        /// </value>
        public bool IsFixedSize
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets the <see cref="TraversalNode"/> with the given index.
        /// </summary>
        /// <value></value>
        public virtual TraversalNode this[int index]
        {
            get
            {
                return GetTraversalList()[index];
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="object"/> with the specified index.
        /// </summary>
        /// <value></value>
        object IList.this[int index]
        {
            get { return this[index]; }
            set { throw new NotSupportedException(); }
        }

        #endregion

#endregion

        #region 03-ICollection

        #region 12-Method - Private Interface Implementations
        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="index">The index.</param>
        public void CopyTo(Array array,
                           int   index)
        {
            ((ICollection)GetTraversalList()).CopyTo(array, index);
        }

        #endregion

        #region 20-Properties

        /// <summary>
        /// Gets the count of items contained within the collection.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            // Reads never trigger a rebuild. Count and the indexer reflect the state after the
            // last ResetTraversalList.
            get { return GetTraversalList().Count; }
        }

        /// <summary>
        /// Gets a value indicating whether access to this collection is synchronized.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is synchronized; otherwise, <c>false</c>.
        /// </value>
        public bool IsSynchronized
        {
            get { return ((ICollection)GetTraversalList()).IsSynchronized; }
        }

        /// <summary>
        /// Gets the sync root.
        /// </summary>
        /// <value>The sync root.</value>
        public object SyncRoot
        {
            get { return ((ICollection)GetTraversalList()).SyncRoot; }
        }

        #endregion

#endregion

        #region 04-IEnumerable

        #region 12-Method - Private Interface Implementations

        /// <summary>
        /// Gets an enumerator over the (filtered) traversal list.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<TraversalNode> GetEnumerator()
        {
            return GetTraversalList().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

#endregion

#endregion

        #region 05-ITypedList

        #region 12-Methods - Public Interface Implementations
        #endregion

        #region 20-Properties
        #endregion

#endregion

#endregion

        #region 04-Search/Find/Selection (Public)

        /// <summary>
        /// Finds a node based on a property <see cref="PropertyDescriptor"/> and a value..
        /// </summary>
        /// <param name="propertyDescriptor">The property descriptor.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public int Find(PropertyDescriptor propertyDescriptor, object key)
        {
            var predicate = new PropertyEqualPredicate(propertyDescriptor, key);

            // This returns -1 when no node has a value equal to key.
            return FindIndex(predicate.Evaluate);
        }

        /// <summary>
        /// Finds the index where the evaluator returns true.
        /// </summary>
        /// <param name="predicate">The filter predicate.</param>
        /// <returns></returns>
        public int FindIndex(Predicate<TraversalNode> predicate)
        {
            return GetTraversalList().FindIndex(predicate);
        }

        /// <summary>
        /// Finds the first node that passes the predicate filter.
        /// </summary>
        /// <param name="predicate">The predicate</param>
        /// <returns></returns>
        public TraversalNode Find(Predicate<TraversalNode> predicate)
        {
            return GetTraversalList().Find(predicate);
        }

        /// <summary>
        /// Find all nodes passing the predicate filter
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <returns></returns>
        public List<TraversalNode> FindAll(Predicate<TraversalNode> predicate)
        {
            return GetTraversalList().FindAll(predicate);
        }

        /// <summary>
        /// Finds all indices whose nodes pass the predicate filter.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <returns></returns>
        public List<int> FindIndexList(Predicate<TraversalNode> predicate )
        {
            // The indices refer to positions in the list now in view, so they shift whenever the
            // filter is reapplied.
            var results = new List<int> ( );
            var nodes   = GetTraversalList ();

            for(int i=0; i < nodes.Count; i++)
            {
                if(predicate(nodes[i]))
                {
                    results.Add(i);
                }
            }
            return results;
        }

        /// <summary>
        /// Finds by key.
        /// </summary>
        /// <param name="keyId">The key id.</param>
        /// <returns></returns>
        public TraversalNode FindByKey(object keyId)
        {
            TraversalNode result = null;
            // The index covers every node bound in the last rebuild, including nodes the filter
            // hides and an excluded root. A missing key gives null. A null key throws, as the
            // Dictionary does.
            mNodeIndex.TryGetValue (keyId, out result );
            return result;
        }

        #endregion

        #region 05-Events
        /// <summary>
        /// Occurs when the traversal is about to change because it's invalidated.
        /// </summary>
        public event EventHandler TraversalDirty;
        #endregion

        #region 07-Event Handlers

        /// <summary>
        /// Handles the filter changed event.
        /// </summary>
        /// <param name="sender">The sender (<see cref="FilterModel"/>).</param>
        /// <param name="e">The event argument.</param>
        public virtual void HandleFilterChanged(object    sender,
                                                EventArgs e)
        {
            FilteredListDirty = true;
        }

        /// <summary>
        /// Handles the traversal has become invalid/dirty (maybe because of node childrenship changes).
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event argument.</param>
        public virtual void HandleTraversalChanged(object sender, EventArgs e)
        {
            DataModelDirty = true;
        }

        /// <summary>
        /// Handles a change in one of the calculated properties.
        /// </summary>
        /// <param name="sender">The sender (<see cref="TraversalNode"/>).</param>
        /// <param name="e">The event argument.</param>
        public virtual void HandleNodePropertyChanged(object sender,
                                                      EventArgs e)
        {
            // During ResetTraversalList node changes are dropped, because listeners get a full
            // Reset at the end anyway.
            if (mIsResettingTraversalList) return;
            // With an active filter a changed property may move the node in or out of the filtered
            // list, so the whole view is marked stale and no item event is raised.
            if (mFilterModel != null && mFilterModel.IsAnyFilterEnabled())
            {
                this.FilteredListDirty = true;
                return;
            }

            TraversalNode node = sender as TraversalNode;
            if (node != null)
            {
                RaiseTraversalNodeItemChanged(node);
            }
        }
        #endregion

        #region 16-Settings (Values that Change Under Certain Circumstances)

        /// <summary>
        /// Gets or sets a value indicating whether to include the traversal root node.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if include traversal root; otherwise, <c>false</c>.
        /// </value>
        public bool IncludeTraversalRoot
        {
            get { return mIncludeTraversalRoot; }
            set
            {
                mIncludeTraversalRoot = value;
                // With no traversal the list is empty either way, so the flag is stored without
                // marking the model dirty.
                if (null != Traversal)
                    DataModelDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to include the filtered parent nodes.
        /// If set to <c>true</c> then the filtered list will contain the parents of
        /// the nodes that passed the filter.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if include filtered parents; otherwise, <c>false</c>.
        /// </value>
        public bool IncludeFilteredParents
        {
            get { return mIncludeFilteredParents; }
            set
            {
                if (mIncludeFilteredParents == value)
                    return;

                mIncludeFilteredParents = value;
                // Parent inclusion can only change the result when the filter actually removed
                // nodes. If the filtered list is as long as the full list, nothing is marked
                // dirty when inclusion is turned on; turning it off always does, because the
                // appended parents may be what made the lists equally long.
                if (mFilteredList != null && mTraversalNodeList != null && (!value || mFilteredList.Count < mTraversalNodeList.Count))
                {
                    FilteredListDirty = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to ignore filters.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if ignore filters; otherwise, <c>false</c>.
        /// </value>
        public bool IgnoreFilters
        {
            get { return mIgnoreFilters; }
            set
            {
                // Marks the filtered list dirty, so the next ResetTraversalList applies it.
                mIgnoreFilters = value;
                FilteredListDirty = true;
            }
        }
#endregion

        #region 17-Storage (Values that Do not Change)
        #endregion

        #region 20-Properties

        /// <summary>
        /// Gets or sets a value indicating whether the list is dirty and needs recalculation.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the list is dirty; otherwise, <c>false</c>.
        /// </value>
        protected virtual bool DataModelDirty
        {
            get { return mDataModelDirty; }
            set
            {
                // TraversalDirty is raised only on the change from clean to dirty, so repeated
                // invalidations before a reset raise it once.
                if (value != mDataModelDirty)
                {
                    mDataModelDirty = value;
                    if (mDataModelDirty)
                    {
                        OnTraversalDirty();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the filtered list is dirty and needs recalculation.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the filtered list is dirty; otherwise, <c>false</c>.
        /// </value>
        protected virtual bool FilteredListDirty
        {
            get { return mFilteredListDirty; }
            set
            {
                // As with DataModelDirty, only the change to dirty raises TraversalDirty. Clearing
                // the flag is silent.
                if (value != mFilteredListDirty)
                {
                    mFilteredListDirty = value;
                    if (mFilteredListDirty )
                    {
                        OnTraversalDirty();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the traversal.
        /// </summary>
        /// <value>The traversal.</value>
        public virtual Traversal Traversal
        {
            get
            {
                return mTraversal;
            }
            set
            {
                mTraversal     = value;
                // This always marks the model dirty, even when the same traversal is assigned
                // again. The nodes are rebuilt on the next ResetTraversalList.
                DataModelDirty = true;
            }
        }

        #endregion

        #region OnEventXXX
        /// <summary>
        /// Called when [traversal about to dirty].
        /// </summary>
        protected virtual void OnTraversalDirty()
        {
            DelegateCaller.Call(TraversalDirty, this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when [list item changed].
        /// </summary>
        /// <param name="e">The e.</param>
        protected virtual void OnTraversalNodeItemChanged(TraversalNodeItemChangedEventArgs e)
        {
            DelegateCaller.Call(TraversalNodeItemChanged, this, e);
        }

        /// <summary>
        /// Raises the list item changed event.
        /// </summary>
        /// <param name="changedNode">The changed node.</param>
        /// <remarks>
        /// This method raises the TraversalNodeItemChanged event. If you do not
        /// use it, you may not trigger the bindings as some of the listeners don't
        /// listen to adequate events,listen to the properties directly.
        /// </remarks>
        protected virtual void RaiseTraversalNodeItemChanged(TraversalNode changedNode)
        {
            OnTraversalNodeItemChanged(new TraversalNodeItemChangedEventArgs(changedNode));
        }

        /// <summary>
        /// Called when the [list was reset].
        /// </summary>
        /// <param name="e">The event argument.</param>
        protected virtual void OnListReset(ListChangedEventArgs e)
        {
            DelegateCaller.Call(ListReset, this, e);
        }

        /// <summary>
        /// Raises a ListChanging ListChanged event with a type of Reset.
        /// </summary>
        protected virtual void RaiseListReset()
        {
            OnListReset(new ListChangedEventArgs(ListChangedType.Reset, 0));
        }

        /// <summary>
        /// Called when the [list resetting].
        /// </summary>
        protected virtual void OnListResetting()
        {
            DelegateCaller.Call(ListResetting, this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the PropertyRegistryChanged event.
        /// </summary>
        protected virtual void OnPropertyRegistryChanged(ListChangedEventArgs e)
        {
            DelegateCaller.Call(PropertyRegistryChanged, this, e);
        }
        #endregion

        #region 80-Miscelaneous

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        ///
        /// NOTE This method might be called twice: first by the user explicitly, then by the finalizer in which
        /// case disposing is false and only unmanaged resources must be disposed of.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected virtual void Dispose(bool disposing)
        {
            // On the finalizer thread the nodes, filter and registry are left alone: they are
            // managed objects that other threads may still use.
            if (!disposing) return;

            // Nodes are released first, while the filter model and traversal are still attached.
            ReleaseTraversalNodes();

            // Unhook from subsystems
            // =================================================
            TraversalNodeItemChanged = null;
            // Event handlers are cleared before the setters below, so the TraversalDirty those
            // setters raise reaches no subscriber.
            ListReset               = null;
            TraversalDirty       = null;
            // The FilterModel setter detaches the change handler. Assigning null also marks the
            // filtered list dirty.
            FilterModel = null;
            PropertyRegistry = null;
            mSortSpecification = null;
            Traversal = null;

            // Set flags
            mDisposed = true;

            // Stop the garbage collector from finalizing
            GC.SuppressFinalize(this);
        }

        private void BindNode(TraversalNode node)
        {
            if (node != null)
            {
                node.NodePropertyChanged += HandleNodePropertyChanged;
                node.TraversalChanged    += HandleTraversalChanged;
                // Nodes are indexed by ID. When two nodes share an ID the later one replaces the
                // earlier one without an error.
                mNodeIndex[node.ID] = node;
            }
        }

        private void DiscardNode(TraversalNode node)
        {
            if (node != null)
            {
                node.DropReferences();
                // -1 marks a node that has no position in the current list.
                node.CachedListIndex = -1;
            }
        }

        private void ApplyFilter()
        {
            if (!FilteredListDirty)
                return;

            if (this.FilterModel != null)
            {
                // ReleaseTraversalNodes detaches this handler. Removing before adding reattaches
                // it and keeps a single subscription, so one filter change is never counted twice.
                this.FilterModel.PropertyChanged -= HandleFilterChanged;
                this.FilterModel.PropertyChanged += HandleFilterChanged;
            }
            // The flag is cleared before the rebuild. Setting it to false raises no TraversalDirty
            // event, because the setter only notifies on a change to true.
            FilteredListDirty = false;
            // Every node in the full list is set to -1 first, so a node the filter removes keeps
            // -1 instead of a stale position from an earlier pass.
            ResetCachedTraversalListIndices();

            if (!IgnoreFilters && mFilterModel != null && mFilterModel.IsAnyFilterEnabled())
            {
                // The filtered list is a copy, so removing rejected nodes never touches the full
                // traversal list that FindByKey, ResetCachedTraversalListIndices and the
                // unfiltered view rely on.
                mFilteredList = new List<TraversalNode>(GetUnfilteredTraversalList());

                // RemoveAll drops every node for which the filter model returns true, so a true
                // result from Filter means "leave this node out". In AND mode a node is dropped if
                // any enabled item returns true. In OR mode it is dropped only if all of them do.
                mFilteredList.RemoveAll(mFilterModel.Filter);

                // Indices are cached before parents are appended, so every surviving node gets its
                // position in the filtered list. AddParentsToFilteredList then numbers the
                // appended parents from where this numbering ends.
                CacheTraversalListIndices();

                if (IncludeFilteredParents)
                {
                    AddParentsToFilteredList();
                }
            }
            else
            {
                // A null filtered list means "no active filter", and GetTraversalList then serves
                // the full list. IgnoreFilters takes this branch even when filters are enabled.
                mFilteredList = null;
                CacheTraversalListIndices();
            }

            // The rebuilt view is in traversal order, so a stored sort is applied again and the
            // positions are renumbered.
            if (IsSorted)
            {
                GetTraversalList().Sort(new PropertySortComparer(mSortSpecification));
                CacheTraversalListIndices();
            }
        }

        private void AddParentsToFilteredList()
        {
            var additions = new List<TraversalNode>();
            foreach (var node in mFilteredList)
            {
                // The walk climbs from each surviving node towards the root. It stops at a parent
                // that already passed the filter, and also at the traversal root when the root is
                // excluded from the list.
                for (var parent = node.ParentNode;
                     parent != null &&
                     !parent.PassedFilter &&
                     (IncludeTraversalRoot || parent != this.Traversal.CurrentRootNode);
                     parent = parent.ParentNode
                    )
                {
                    // This is the index the parent will have once the additions are appended.
                    // Example: with 5 filtered nodes and 2 parents already queued, this parent
                    // gets index 7.
                    parent.CachedListIndex = mFilteredList.Count + additions.Count;
                    additions.Add(parent);
                }
            }
            // Parents are collected separately and appended at the end, because mFilteredList is
            // being enumerated and cannot be changed inside the loop.
            mFilteredList.AddRange(additions);
        }

        private bool NodePassesFilter(TraversalNode node)
        {
            if (this.FilterModel == null)
                return true;

            // Filter returning false means the node is kept, the same meaning RemoveAll gives it
            // in ApplyFilter.
            if (!this.FilterModel.Filter(node))
                return true;

            if (IncludeFilteredParents)
            {
                // With parent inclusion a node the filter rejects still counts as passing when any
                // descendant passes, checked recursively.
                if (0 < node.Children.Count)
                {
                    foreach(var child in node.Children)
                    {
                        if (NodePassesFilter(child))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private List<TraversalNode> GetUnfilteredTraversalList()
        {
            return mTraversalNodeList;
        }

        private List<TraversalNode> GetFilteredTraversalList()
        {
            return mFilteredList;
        }

        private List<TraversalNode> GetTraversalList()
        {
            // A null filtered list means no filter is active, or the model was just rebuilt. The
            // full list is then served. Every read, search and sort goes through here.
            return GetFilteredTraversalList() ?? GetUnfilteredTraversalList();
        }

        private void CacheTraversalListIndices()
        {
            int index =0;
            foreach(var node in GetTraversalList())
            {
                node.CachedListIndex = index;
                index++;
            }
        }

        private void ResetCachedTraversalListIndices()
        {
            foreach(var node in GetUnfilteredTraversalList())
            {
                node.CachedListIndex = -1;
            }
        }

        #endregion

        #region 90-User-Defined

        /// <summary>
        /// Gets the item properties.
        /// </summary>
        /// <param name="listAccessors">The list accessors.</param>
        /// <returns></returns>
        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            // Without a registry an empty read-only collection is returned, so grids show no
            // columns instead of failing. listAccessors is ignored.
            return (mPropertyRegistry != null) ? mPropertyRegistry.GetCollection() : new PropertyDescriptorCollection(new PropertyDescriptor[0], true);
        }

        /// <summary>
        /// Gets the item properties.
        /// </summary>
        /// <returns></returns>
        public PropertyDescriptorCollection GetItemProperties()
        {
            return GetItemProperties(null);
        }

        /// <summary>
        /// Gets the name of the list.
        /// </summary>
        /// <param name="listAccessors">The list accessors.</param>
        /// <returns></returns>
        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return Name;
        }

        /// <summary>
        /// Gets or sets the name identifying this data facade to outside callers.
        /// </summary>
        /// <value>The name.</value>
        public virtual string Name
        {
            get { return mName; }
            set { mName = value; }
        }
        #endregion

        #region Fields
        private ListSortDescriptionCollection mSortSpecification;
        private List<TraversalNode>           mFilteredList;
        private Traversal                     mTraversal;
        private string                        mName;
        private PropertyRegistry              mPropertyRegistry;
        /// <summary>
        /// Indicates that this DataFacade has been disposed.
        /// </summary>
        private bool                          mDisposed;

        /// <summary>
        /// An internal flag used to prevent unnecessary updates.
        /// </summary>
        private bool                          mIsResettingTraversalList;

        /// <summary>
        /// Ignores filter when creating the filtered list.
        /// </summary>
        private bool                          mIgnoreFilters;
        #endregion

        #region Fields
        /// <summary>
        /// The list starts empty rather than null, so reads before the first reset return nothing
        /// instead of throwing.
        /// </summary>
        private List<TraversalNode>                          mTraversalNodeList = new List<TraversalNode>();
        private readonly Dictionary<object, TraversalNode>   mNodeIndex         = new Dictionary<object, TraversalNode>();
        /// <summary>
        /// This starts dirty so that the first ResetTraversalList runs the traversal.
        /// </summary>
        private bool mDataModelDirty                 = true;
        private bool mIncludeTraversalRoot           = true;
        private bool mIncludeFilteredParents         = true;

        /// <summary>
        /// This starts dirty so that the first reset builds the filtered view and caches the
        /// indices.
        /// </summary>
        private bool mFilteredListDirty              = true;
        /// <summary>
        /// A default model with no enabled filters leaves the list unfiltered.
        /// </summary>
        private FilterModel  mFilterModel    = new FilterModel();
        #endregion
    }


    /// <summary>
    /// Abstract base for commands.
    /// </summary>
    public abstract class Command
    {
        /// <summary>
        /// Gets the name of the value.
        /// </summary>
        /// <value>The name.</value>
        public abstract string Name { get; }

        /// <summary>
        /// Determines whether this instance is cancelable.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is cancelable; otherwise, <c>false</c>.
        /// </returns>
        public abstract bool Cancelable { get; }

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </returns>
        public abstract bool IsValid();

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public abstract void Execute();

        /// <summary>
        /// Cancels post execution.
        /// </summary>
        public abstract void Cancel();



        /// <summary>
        /// Gets or sets the explorer.
        /// </summary>
        /// <value>The explorer.</value>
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
        private Explorer mExplorer;
    }

    /// <summary>
    /// Abstracts and provides base functionality for all filter items.
    /// </summary>
    public abstract class FilterItem: IFilterItem, INotifyPropertyChanged
    {
        #region Interfaces
        /// <summary>
        /// Determines whether the node meets the user-defined criteria of this filter.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>
        /// 	<c>true</c> if the specified node passes the filter; otherwise, <c>false</c>.
        /// </returns>
        public abstract bool Filter(TraversalNode node);
        #endregion

        #region Properties

        #region Enabled
        /// <summary>
        /// <c>true</c> if this item is an active member of the current filter.
        /// <c>false</c> if the node passes automatically.
        /// </summary>
        /// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
        public virtual bool Enabled
        {
            get { return mEnabled; }
            set
            {
                if (value != mEnabled)
                {
                    mEnabled = value;
                    // This notifies only on a real change. The notification reaches FilterModel,
                    // which drops its enabled-filter cache.
                    OnPropertyChanged(EnabledPropertyName);
                }
            }
        }
        #endregion

        #endregion

        #region Events

        #region PropertyChanged
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when a [property changes].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            DelegateCaller.Call(PropertyChanged, this,
                                new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        #endregion

        #region Management
        /// <summary>
        /// The name of the Enabled property.
        /// </summary>
        public static readonly string EnabledPropertyName = "Enabled";
        #endregion

        #region Fields
        /// <summary>
        /// This defaults to false, so a new filter item is inactive until it is enabled.
        /// </summary>
        private bool mEnabled;
        #endregion


    }

    /// <summary>
    /// A filter model that holds a group of filters that can be combined with
    /// AND/OR.
    /// </summary>
    [System.Windows.Markup.ContentProperty("FilterList")]
    public class FilterModel: FilterItem
    {

        #region Interfaces
        /// <summary>
        /// Determines if the node meets the combined user defined criteria of all filters.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns></returns>
        public override bool Filter(TraversalNode node)
        {
            // The enabled-filter array is built lazily and cleared by OnFilterChanged, so Enabled
            // flags are read once per change rather than once per node.
            if (mEnabledFilterCache == null) RefreshFilterCache();
            // AND gives true when any enabled item rejects the node, and OR only when all do. With
            // no enabled filters Any is false and All is true. DataFacade avoids the empty case by
            // checking IsAnyFilterEnabled first.
            return FilterMode == FilterMode.PassAll
                ? mEnabledFilterCache.Any(f => f.Filter(node))
                : mEnabledFilterCache.All(f => f.Filter(node));
        }

        /// <summary>
        /// Determines whether any of the filters are enabled.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if the count of enabled filters is positive; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsAnyFilterEnabled()
        {
            if (mEnabledFilterCache == null) RefreshFilterCache();
            // This is cheap after the first call because it only reads the cached array.
            return 0 < mEnabledFilterCache.Length;
        }
        #endregion

        #region Properties

        #region Management
        /// <summary>
        /// Name of FilterMode property.
        /// </summary>
        public static readonly string FilterModePropertyName = "FilterMode";

        /// <summary>
        /// Name of Filters property.
        /// </summary>
        public static readonly string FilterListPropertyName = "FilterList";
        #endregion

        #region FilterMode
        /// <summary>
        /// Determines whether and/or.
        /// </summary>
        /// <value>The filter list.</value>
        public FilterMode FilterMode
        {
            get
            {
                return mFilterMode;
            }
            set
            {
                // This notifies only on a real change. The mode is not part of the enabled-filter
                // cache, so there is nothing to invalidate here.
                if (mFilterMode != value)
                {
                    mFilterMode = value;
                    OnPropertyChanged(FilterModePropertyName);
                }
            }
        }
        #endregion

        #region FilterList
        /// <summary>
        /// Gets the list of filters.
        /// </summary>
        /// <value>The filter list.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public System.Collections.ObjectModel.ObservableCollection<IFilterItem> FilterList { get; private set; }

        #endregion

        #endregion

        #region Operations
        /// <summary>
        /// Adds a new filter to the filter model.
        /// </summary>
        /// <param name="filter">The filter to be added.</param>
        public void AddFilter(IFilterItem filter)
        {
            FilterList.Add(filter);
        }

        /// <summary>
        /// Removes an existing filter from the filter model.
        /// </summary>
        /// <param name="filter">The filter that will be removed.</param>
        public void RemoveFilter(IFilterItem filter)
        {
            FilterList.Remove(filter);
        }

        /// <summary>
        /// Enables the filter list.
        /// </summary>
        /// <param name="filters">The filters.</param>
        public void EnableFilterList(ICollection<IFilterItem> filters)
        {
            var savedState = LockUpdates;
            try
            {
                // The previous lock state is saved and restored, so nested calls keep the outer
                // lock.
                LockUpdates = true;
                foreach (var filter in filters) filter.Enabled = true;
            }
            finally
            {
                LockUpdates = savedState;
                // This runs in finally, so one FilterList notification goes out even when an
                // Enabled setter throws, or when the collection is empty.
                OnFilterChanged();
            }
        }

        /// <summary>
        /// Disables the filter list.
        /// </summary>
        /// <param name="filters">The filters.</param>
        public void DisableFilterList(ICollection<IFilterItem> filters)
        {
            var savedState = LockUpdates;
            try
            {
                LockUpdates = true;
                foreach (var filter in filters) filter.Enabled = false;
            }
            finally
            {
                LockUpdates = savedState;
                // As in EnableFilterList, the final notification always runs and also invalidates
                // the enabled-filter cache.
                OnFilterChanged();
            }
        }
        #endregion

        #region Filtering
        #endregion

        #region Events
        #region OnPropertyChanged/OnEventXXX
        /// <summary>
        /// Called when something in the filter configuration has changed.
        /// </summary>
        protected virtual void OnFilterChanged()
        {
            // Clearing the cache makes the next Filter or IsAnyFilterEnabled call rebuild it from
            // the current Enabled flags.
            mEnabledFilterCache = null;
            OnPropertyChanged(FilterListPropertyName);
        }
        #endregion

        #region Event Handlers
        private void HandleFilterListChanged(object                                   sender,
                                             System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove ||
                    e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace ||
                    e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
                {
                    foreach (var filter in e.OldItems.Cast<IFilterItem>())
                    {
                        // Handlers come off removed items and go onto added ones, so only filters
                        // in the list can invalidate the cache.
                        filter.PropertyChanged -= HandleFilterPropertyChanged;
                    }
                }

            if (e.NewItems != null)
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add ||
                    e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace ||
                    e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
                {
                    foreach (var filter in e.NewItems.Cast<IFilterItem>())
                    {
                        filter.PropertyChanged += HandleFilterPropertyChanged;
                    }
                }

            // The cache is dropped and listeners notified on every kind of collection change.
            OnFilterChanged();
        }

        private void HandleFilterPropertyChanged(object                   sender,
                                                 PropertyChangedEventArgs e)
        {
            // Any property change of a member filter, not only Enabled, invalidates the cache and
            // is forwarded as a FilterList change.
            OnFilterChanged();
        }
        #endregion

        /// <summary>
        /// Refreshes the filter cache.
        /// </summary>
        private void RefreshFilterCache()
        {
            // Only enabled filters are kept. Their order follows FilterList.
            mEnabledFilterCache = FilterList.Where(f => f.Enabled).ToArray();
        }
        #endregion

        #region Optimization
        private bool LockUpdates { get; set; }
        #endregion

        #region Fields
        private IFilterItem[] mEnabledFilterCache;
        private FilterMode         mFilterMode;
        #endregion

        #region Constructor/Initialization
        /// <summary>
        /// Initializes a new instance of the <see cref="FilterModel"/> class.
        /// </summary>
        public FilterModel()
        {
            // The collection is created here and its setter is private, so this handler stays
            // attached for the model's lifetime.
            FilterList = new System.Collections.ObjectModel.ObservableCollection<IFilterItem> ( );
            FilterList.CollectionChanged += HandleFilterListChanged;
        }
        #endregion
    }

    /// <summary>
    /// Implements the NULL/neutral Predicate that is always true.
    /// </summary>
    public class NeutralPredicate: PropertyPredicate
    {
        /// <summary>
        /// Constructor initializing the predicate.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="key">The key (unused, neutral)</param>
        public NeutralPredicate(PropertyDescriptor property, PropertyDescriptor key)
            : base(property, key)
        {
        }

        /// <summary>
        /// Always returns true, since the predicate is always neutral
        /// by nature.
        /// </summary>
        /// <param name="value">The value to be evaluated.</param>
        /// <returns></returns>
        protected override bool DoEvaluate(object value)
        {
            // The key handed to the base constructor is never read here.
            return true;
        }
    }

    /// <summary>
    /// Base class for commands operating on a collection of traversal
    /// nodes.
    /// </summary>
    public abstract class NodeCollectionCommand : NodeCommand
    {
        /// <summary>
        /// Gets or sets the node collection.
        /// </summary>
        /// <value>
        /// The node collection.
        /// </value>
        public abstract ICollection<TraversalNode> NodeCollection { get; set; }
    }

    /// <summary>
    /// Useful for wrapping regular commands in a Node collectioncommand.
    /// </summary>
    public class NodeCollectionCommandAdapter : NodeCollectionCommand
    {
        private readonly Command mWrappedCommand;
        private readonly NodeCollectionCommand mNodeCollectionCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="NodeCollectionCommandAdapter"/> class.
        /// </summary>
        /// <param name="wrappedCommand">The wrapped command.</param>
        public NodeCollectionCommandAdapter(Command wrappedCommand)
        {
            mWrappedCommand     = wrappedCommand;
            mNodeCollectionCommand = wrappedCommand as NodeCollectionCommand;

            // When the wrapped command is not a node collection command itself, the decorator
            // chain is searched. If none is found, Node and NodeCollection read null and ignore
            // writes.
            if (mNodeCollectionCommand == null)
            {
                // Some people like to wrap commands on top of each other;
                // therefore node collection commands can occur deeper in the
                // chain.
                for(var decorator = wrappedCommand as CommandDecoratorAdapter;
                         decorator != null;
                         decorator = decorator.WrappedCommand as CommandDecoratorAdapter
                    )
                {
                    mNodeCollectionCommand = decorator.WrappedCommand as NodeCollectionCommand;
                    // The walk stops at the first node collection command found, the outermost one
                    // in the chain.
                    if(mNodeCollectionCommand != null) break;
                }
            }
        }

        /// <summary>
        /// Gets or sets the explorer.
        /// </summary>
        /// <value>The explorer.</value>
        public override Explorer Explorer
        {
            set
            {
                // Only the setter is overridden. The inherited getter reads the base field, so
                // this store keeps Explorer readable on the adapter.
                base.Explorer       = value;
                // wrappedCommand must not be null. This member and the forwarding ones below use
                // it without a check.
                mWrappedCommand.Explorer = value;
            }
        }

        /// <summary>
        /// Gets or sets the traversalNode passed to the command.
        /// </summary>
        /// <value>The traversalNode.</value>
        public override TraversalNode Node
        {
            get { return mNodeCollectionCommand != null ? mNodeCollectionCommand.Node : null; }
            set { if(mNodeCollectionCommand != null) mNodeCollectionCommand.Node = value; }
        }

        /// <summary>
        /// Gets or sets the node collection.
        /// </summary>
        /// <value>The node collection.</value>
        public override ICollection<TraversalNode> NodeCollection
        {
            get { return mNodeCollectionCommand != null ? mNodeCollectionCommand.NodeCollection : null; }
            set { if(mNodeCollectionCommand != null) mNodeCollectionCommand.NodeCollection = value; }
        }

        /// <summary>
        /// Gets the name of the value.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get { return mWrappedCommand.Name; }
        }

        /// <summary>
        /// Determines whether this instance is cancelable.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is cancelable; otherwise, <c>false</c>.
        /// </returns>
        public override bool Cancelable
        {
            get { return mWrappedCommand.Cancelable; }
        }

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsValid()
        {
            return mWrappedCommand.IsValid();
        }

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public override void Execute()
        {
            mWrappedCommand.Execute();
        }

        /// <summary>
        /// Cancels post execution.
        /// </summary>
        public override void Cancel()
        {
            mWrappedCommand.Cancel();
        }

        /// <summary>
        /// Gets the wrapped command.
        /// </summary>
        /// <value>The wrapped command.</value>
        public Command WrappedCommand
        {
            get { return mWrappedCommand; }
        }
    }

    /// <summary>
    /// Base class for commands, operting on a traversalNode.
    /// </summary>
    public abstract class NodeCommand : Command
    {
        /// <summary>
        /// Gets or sets the traversalNode passed to the command.
        /// </summary>
        /// <value>The traversalNode.</value>
        public abstract TraversalNode Node { get; set; }
    }

    /// <summary>
    /// Useful for wrapping regular commands in a TraversalNodeCommand.
    /// </summary>
    public class NodeCommandAdapter : NodeCommand
    {
        private readonly Command mWrappedCommand;
        private readonly NodeCommand mNodeCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="NodeCommandAdapter"/> class.
        /// </summary>
        /// <param name="wrappedCommand">The wrapped command.</param>
        public NodeCommandAdapter(Command wrappedCommand)
        {
            mWrappedCommand     = wrappedCommand;
            mNodeCommand = wrappedCommand as NodeCommand;

            // The same decorator walk as in NodeCollectionCommandAdapter, but looking for a
            // NodeCommand. When none is found, Node reads null and ignores writes.
            if (mNodeCommand == null)
            {
                // Some people like to wrap commands on top of each other;
                // therefore node commands can occur deeper in the
                // chain.
                for(var decorator = wrappedCommand as CommandDecoratorAdapter;
                         decorator != null;
                         decorator = decorator.WrappedCommand as CommandDecoratorAdapter
                    )
                {
                    mNodeCommand = decorator.WrappedCommand as NodeCommand;
                    if(mNodeCommand != null) break;
                }
            }
        }

        /// <summary>
        /// Gets or sets the explorer.
        /// </summary>
        /// <value>The explorer.</value>
        public override Explorer Explorer
        {
            set
            {
                // Only the setter is overridden. The inherited getter reads this base value, and
                // the wrapped command gets the same explorer.
                base.Explorer       = value;
                mWrappedCommand.Explorer = value;
            }
        }

        /// <summary>
        /// Gets or sets the traversalNode passed to the command.
        /// </summary>
        /// <value>The traversalNode.</value>
        public override TraversalNode Node
        {
            get { return mNodeCommand != null ? mNodeCommand.Node : null; }
            set { if(mNodeCommand != null) mNodeCommand.Node = value; }
        }

        /// <summary>
        /// Gets the name of the value.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get { return mWrappedCommand.Name; }
        }

        /// <summary>
        /// Determines whether this instance is cancelable.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is cancelable; otherwise, <c>false</c>.
        /// </returns>
        public override bool Cancelable
        {
            get { return mWrappedCommand.Cancelable; }
        }

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsValid()
        {
            return mWrappedCommand.IsValid();
        }

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public override void Execute()
        {
            mWrappedCommand.Execute();
        }

        /// <summary>
        /// Cancels post execution.
        /// </summary>
        public override void Cancel()
        {
            mWrappedCommand.Cancel();
        }

        /// <summary>
        /// Gets the wrapped command.
        /// </summary>
        /// <value>The wrapped command.</value>
        public Command WrappedCommand
        {
            get { return mWrappedCommand; }
        }
    }

    /// <summary>
    /// A User Define filter item calculated by a predicate.
    /// </summary>
    public class PredicateFilterItem: FilterItem
    {
        #region Interfaces

        /// <summary>
        /// Determines whether the value passes the filter.
        /// </summary>
        /// <param name="node">The value.</param>
        /// <returns>
        /// 	<c>true</c> if is passes the filter; otherwise, <c>false</c>.
        /// </returns>
        public override bool Filter(TraversalNode node)
        {
            // A null predicate throws when Filter is first called. The constructor does not check
            // it.
            return Predicate(node);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the predicate.
        /// </summary>
        /// <value>The predicate.</value>
        public Predicate<TraversalNode> Predicate { get; private set; }
        #endregion


        #region Constructor/Initialization
        /// <summary>
        /// Initializes a new instance of the <see cref="PredicateFilterItem"/> class.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        public PredicateFilterItem(Predicate<TraversalNode> predicate)
        {
            Predicate =  predicate;
        }
        #endregion
    }

    /// <summary>
    /// A filter that tests for all nodes where the filtered values contain
    /// the value defined by the property.
    /// </summary>
    public class PropertyAnyFilterItem: FilterItem
    {
        #region Interfaces
        /// <summary>
        /// Determines whether the value passes the filter.
        /// </summary>
        /// <param name="node">The value.</param>
        /// <returns>
        /// 	<c>true</c> if is passes the filter; otherwise, <c>false</c>.
        /// </returns>
        public override bool Filter(TraversalNode node)
        {
            var value = Property.GetValue(node);
            // The node's value must equal an entry of the list. Example: with FilteredValues {1,
            // 3}, a value of 3 gives true and 2 gives false. A null FilteredValues throws here.
            return FilteredValues.Contains(value);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the property to be filtered.
        /// </summary>
        /// <value>The property.</value>
        public PropertyDescriptor Property { get; private set; }

        /// <summary>
        /// Gets the filtered values.
        /// </summary>
        /// <value>The filtered values.</value>
        public IList              FilteredValues { get; private set; }
        #endregion

        #region Constructor/Initialization

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyAnyFilterItem"/> class.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="filteredValues">The filtered values.</param>
        public PropertyAnyFilterItem(PropertyDescriptor property,
                                  IList              filteredValues)
        {
            Property       = property;
            FilteredValues = filteredValues;
        }
        #endregion
    }

    /// <summary>
    /// A color match predicate that is true when two colors match,
    /// within a predefined color difference threshold.
    /// </summary>
    public class PropertyColorMatchPredicate : PropertyPredicate
    {
        /// <summary>
        /// Constructs an instance of the PropertyColorMatchPredicate class.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="key">The key (the color being matched against).</param>
        /// <param name="tolerance">The color difference threshold.</param>
        public PropertyColorMatchPredicate(PropertyDescriptor property, System.Drawing.Color key, uint tolerance)
            : base(property, key)
        {
            mTolerance = tolerance;
        }

        /// <summary>
        /// Evaluates the given value against the stored parameters to determine if the
        /// predicate is true.
        /// </summary>
        /// <param name="value">The value used for comparative evaluation.</param>
        /// <returns>
        /// True if the predicate is true; otherwise, false.
        /// </returns>
        protected override bool DoEvaluate(object value)
        {
            // The as casts yield null for anything that is not a boxed Color, so a non-color value
            // never matches a color key.
            var thisColor  = KeyValue as System.Nullable<System.Drawing.Color>;
            var thatColor = value as System.Nullable<System.Drawing.Color>;

            // Channels are compared separately, and each difference must be no greater than the
            // tolerance. Example: key (100, 150, 200), value (108, 140, 211), tolerance 10: R
            // differs by 8 and G by 10, but B differs by 11, so the match fails.
            return (thisColor.HasValue && thatColor.HasValue)
                ? (Math.Abs(thisColor.Value.R - thatColor.Value.R) <= mTolerance &&
                   Math.Abs(thisColor.Value.G - thatColor.Value.G) <= mTolerance &&
                   Math.Abs(thisColor.Value.B - thatColor.Value.B) <= mTolerance)
                : ( ( KeyValue == null ) && ( value == null ));
        }

        private readonly uint mTolerance;
    }

    /// <summary>
    /// A filter that tests for all nodes where the property is equal to the value.
    /// </summary>
    public class PropertyEqualsFilterItem: FilterItem
    {
        #region Interfaces
        /// <summary>
        /// Filters the specified value.
        /// </summary>
        /// <param name="node">The value.</param>
        /// <returns>
        ///     <c>true</c> if the value passes the filter; otherwise, <c>false</c>.
        /// </returns>
        public override bool Filter(TraversalNode node)
        {
            var value = Property.GetValue(node);
            // The reference test covers both values being null. Otherwise Equals is used, so boxed
            // numbers compare by value. A null FilteredValue matches only a null property value.
            return (FilteredValue == value || FilteredValue != null && FilteredValue.Equals(value));
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <value>The property.</value>
        public PropertyDescriptor Property { get; private set; }

        /// <summary>
        /// Gets the filtered value.
        /// </summary>
        /// <value>The filtered value.</value>
        public object FilteredValue { get; private set; }
        #endregion

        #region Constructor/Initialization
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyEqualsFilterItem"/> class.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="filteredValue">The filtered value.</param>
        public PropertyEqualsFilterItem(PropertyDescriptor property,
                                   object filteredValue)
        {
            Property      = property;
            FilteredValue = filteredValue;
        }
        #endregion
    }
}
