/*
 * Exposes the nodes produced by a Traversal as a read-only binding list that can be sorted and
 * searched, with an optional filtered view on top. Rebuilding is lazy. Changes to the traversal,
 * the filter model, node structure or the inclusion options only set dirty flags and raise
 * TraversalDirty. The owner must then call ResetTraversalList to rerun the traversal and refilter.
 * Every read (indexer, Count, the Find methods, enumeration) goes through GetTraversalList, which
 * returns the filtered list when one exists and otherwise the full list. Nodes are bound when they
 * are created, for change notification and key lookup, and discarded when they are replaced or
 * released.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using CSharpUtilities;
using CSharpUtilities.ComponentModel;

namespace ExplorerFramework
{
    /// <summary>
    /// List edits through the interfaces are refused: add, insert, remove, clear and the indexer
    /// setters all throw NotSupportedException. AllowEdit still reports true.
    /// </summary>
    public class DataFacade
        : IBindingList, IList, ITypedList, IEnumerable<TraversalNode>, IDisposable
    {
        /// <summary>
        /// The last applied sort, or null when no sort was applied; SortDirection and SortProperty
        /// read only its first entry.
        /// </summary>
        private ListSortDescriptionCollection mSortSpecification;
        /// <summary>
        /// Root of the last traversal run; it is kept even when excluded from the visible list, so
        /// that the next rebuild or release can discard it.
        /// </summary>
        private TraversalNode mRootTraversalNode;
        /// <summary>
        /// Full traversal output, in traversal order or in the order left by ApplySort; it is set
        /// to null only for a moment inside ResetTraversalList.
        /// </summary>
        private List<TraversalNode> mTraversalNodeList = new List<TraversalNode>();
        /// <summary>
        /// Maps node.ID to its node for FindByKey; it is filled by BindNode and cleared whenever
        /// the nodes are rebuilt or released.
        /// </summary>
        private readonly Dictionary<object, TraversalNode> mNodeIndex = new Dictionary<object, TraversalNode>();
        /// <summary>
        /// Filtered view; null means no filter applies and reads fall through to the full list.
        /// </summary>
        private List<TraversalNode> mFilteredList;
        private Traversal mTraversal;
        private string mName;
        private FilterModel mFilterModel = new FilterModel();
        private PropertyRegistry mPropertyRegistry;
        private bool mDisposed;
        /// <summary>
        /// Set while ResetTraversalList runs so that node property changes raised during the
        /// rebuild are ignored.
        /// </summary>
        bool mIsResettingTraversalList;
        private bool mIncludeTraversalRoot = true;
        private bool mIncludeFilteredParents = true;
        /// <summary>
        /// Both dirty flags start true, so the first ResetTraversalList runs the traversal and then
        /// the filter.
        /// </summary>
        private bool mDataModelDirty = true;
        private bool mFilteredListDirty = true;
        private bool mIgnoreFilters;

        public DataFacade() : this("DataFacade", null, new PropertyRegistry()) { }

        public DataFacade(string name, Traversal traversal) : this(name, traversal, new PropertyRegistry()) { }

        /// <summary>
        /// Traversal and PropertyRegistry are assigned through their setters so that dirty marking
        /// and event hooks happen. The initial FilterModel comes from a field initializer that
        /// bypasses its setter, so its handler is attached by hand here.
        /// </summary>
        public DataFacade(string name, Traversal traversal, PropertyRegistry properties)
        {
            Name = name;
            Traversal = traversal;
            PropertyRegistry = properties;
            mFilterModel.PropertyChanged += HandleFilterChanged;
        }

        ~DataFacade()
        {
            Dispose(false);
        }


        public void Dispose()
        {
            Dispose(true);
        }

        public bool IsDisposed
        {
            get
            {
                return mDisposed;
            }
        }



        /// <summary>
        /// Drops every node: it detaches from the filter model (ApplyFilter reattaches on the next
        /// reset), clears the key index, and discards the nodes and the root. It marks both flags
        /// dirty so the next ResetTraversalList rebuilds from scratch. The list object is kept but
        /// emptied, so reads see zero items until then.
        /// </summary>
        public void ReleaseTraversalNodes()
        {
            if (FilterModel != null)
            {
                FilterModel.PropertyChanged -= HandleFilterChanged;
                FilteredListDirty = true;
            }

            mNodeIndex.Clear();

            if (mTraversalNodeList != null)
            {
                mTraversalNodeList.ForEach(DiscardNode);
                mTraversalNodeList.Clear();
            }

            if (mRootTraversalNode != null)
            {
                DiscardNode(mRootTraversalNode);
                mRootTraversalNode = null;
            }

            mFilteredList = null;


            DataModelDirty = true;
        }

        public string KeyFieldName
        {
            get
            {
                return PropertyRegistry.KeyFieldName;
            }
        }

        public string ParentFieldName
        {
            get
            {
                return PropertyRegistry.ParentFieldName;
            }
        }

        /// <summary>
        /// The setter moves the RegistryChanged subscription from the old registry to the new one;
        /// null is accepted, and GetItemProperties then returns an empty collection.
        /// </summary>
        public PropertyRegistry PropertyRegistry
        {
            get
            {
                return mPropertyRegistry;
            }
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
        /// Forwards the change to PropertyRegistryChanged, which ListChanged subscribers also
        /// receive.
        /// </summary>
        public virtual void HandleRegistryChanged(object sender, ListChangedEventArgs e)
        {
            OnPropertyRegistryChanged(e);
        }

        /// <summary>
        /// Sorts the visible list in place, renumbers the nodes' cached positions and tells bound
        /// views to reread the list. While a filter is active only the filtered copy is
        /// reordered; the next refilter sorts its new copy again.
        /// </summary>
        public void ApplySort(ListSortDescriptionCollection sorts)
        {
            mSortSpecification = sorts;
            GetTraversalList().Sort(new PropertySortComparer(mSortSpecification));
            CacheTraversalListIndices();
            DelegateCaller.Call(mListResetChanged, this, new ListChangedEventArgs(ListChangedType.Reset, 0));
        }

        public FilterModel FilterModel
        {
            get
            {
                return mFilterModel;
            }
            // Swaps the PropertyChanged subscription and marks the filtered list dirty; the actual
            // refilter waits for ResetTraversalList.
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

        public ListSortDescriptionCollection SortDescriptions
        {
            get
            {
                return mSortSpecification;
            }
        }

        #region IBindingList Members

        void IBindingList.AddIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        object IBindingList.AddNew()
        {
            throw new NotSupportedException();
        }

        public bool AllowEdit
        {
            get
            {
                return true;
            }
        }

        public bool AllowNew
        {
            get
            {
                return false;
            }
        }

        public bool AllowRemove
        {
            get
            {
                return false;
            }
        }

        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            // Wraps the single property in a one-entry collection, so SortProperty and
            // SortDirection report it afterwards.
            ListSortDescriptionCollection sorts = new ListSortDescriptionCollection(new ListSortDescription[] { new ListSortDescription(property, direction) });
            ApplySort(sorts);
        }

        /// <summary>
        /// Returns the position in the visible list of the first node whose property equals key, or
        /// -1 when there is none.
        /// </summary>
        public int Find(PropertyDescriptor property, object key)
        {
            PropertyEqualPredicate predicate = new PropertyEqualPredicate(property, key);
            return FindIndex(predicate.Evaluate);
        }

        public int FindIndex(Predicate<TraversalNode> predicate)
        {
            return GetTraversalList().FindIndex(predicate);
        }

        public TraversalNode Find(Predicate<TraversalNode> predicate)
        {
            return GetTraversalList().Find(predicate);

        }

        public List<TraversalNode> FindAll(Predicate<TraversalNode> predicate)
        {
            return GetTraversalList().FindAll(predicate);
        }

        /// <summary>
        /// The indices refer to the visible list, so they shift when the filter changes; for
        /// example, visible [a, b, c] with a and c matching gives [0, 2].
        /// </summary>
        public List<int> FindIndexList(Predicate<TraversalNode> predicate)
        {
            List<int> indexList = new List<int>();

            List<TraversalNode> list = GetTraversalList();

            for (int listIndex = 0; listIndex < list.Count; listIndex++)
            {
                if (predicate(list[listIndex]))
                {
                    indexList.Add(listIndex);
                }
            }

            return indexList;
        }

        /// <summary>
        /// Searches the index built at the last rebuild, which also holds nodes hidden by the
        /// filter; it returns null when the key is absent, and a null key makes Dictionary throw
        /// ArgumentNullException.
        /// </summary>
        public TraversalNode FindByKey(object keyId)
        {
            TraversalNode node = null;
            mNodeIndex.TryGetValue(keyId, out node);
            return node;
        }

        /// <summary>
        /// Becomes true with the first ApplySort and stays true, because RemoveSort leaves
        /// mSortSpecification unchanged.
        /// </summary>
        public bool IsSorted
        {
            get
            {
                return mSortSpecification != null;
            }
        }

        public event EventHandler<TraversalNodeItemChangedEventArgs> TraversalNodeItemChanged;

        public event ListChangedEventHandler ListReset;

        public event EventHandler ListResetting;

        public event ListChangedEventHandler PropertyRegistryChanged;

        /// <summary>
        /// ListChanged is not an event of its own. Each handler is attached to item changes,
        /// registry changes and resets. Because removal builds an equal value.Invoke delegate,
        /// unsubscribing detaches the handler from all three.
        /// </summary>
        public event ListChangedEventHandler ListChanged
        {
            add
            {
                TraversalNodeItemChanged += value.Invoke;
                PropertyRegistryChanged += value;
                mListResetChanged += value;
            }

            remove
            {
                TraversalNodeItemChanged -= value.Invoke;
                PropertyRegistryChanged -= value;
                mListResetChanged -= value;
            }
        }

        /// <summary>
        /// Reset notifications for ListChanged subscribers; ResetTraversalList raises it before
        /// ListReset.
        /// </summary>
        private event ListChangedEventHandler mListResetChanged;

        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        void IBindingList.RemoveSort()
        {
        }

        public ListSortDirection SortDirection
        {
            get
            {
                // Only the first sort description is reported, so a multi-column sort shows up as
                // its primary key.
                return ((IBindingList)this).IsSorted ? mSortSpecification[0].SortDirection : ListSortDirection.Ascending;
            }
        }

        public PropertyDescriptor SortProperty
        {
            get
            {
                return ((IBindingList)this).IsSorted ? mSortSpecification[0].PropertyDescriptor : null;
            }
        }

        public bool SupportsChangeNotification
        {
            get
            {
                return true;
            }
        }

        public bool SupportsSearching
        {
            get
            {
                return true;
            }
        }

        public bool SupportsSorting
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region IList Members

        int IList.Add(object value)
        {
            throw new NotSupportedException();
        }

        void IList.Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(object value)
        {
            // A value that is not a TraversalNode throws InvalidCastException at the cast, while
            // null passes the cast and is looked up as null.
            return GetTraversalList().Contains((TraversalNode)value);
        }

        public int IndexOf(object value)
        {
            return GetTraversalList().IndexOf((TraversalNode)value);
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        public bool IsFixedSize
        {
            get
            {
                return true;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        void IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        void IList.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Indexes the visible list. Under a filter, the nodes that passed come first and any
        /// parent nodes added for context follow them.
        /// </summary>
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

        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion

        #region ICollection Members

        public void CopyTo(Array array, int index)
        {
            ((ICollection)GetTraversalList()).CopyTo(array, index);
        }

        public int Count
        {
            get
            {
                return GetTraversalList().Count;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return ((ICollection)GetTraversalList()).IsSynchronized;
            }
        }

        public object SyncRoot
        {
            get
            {
                return ((ICollection)GetTraversalList()).SyncRoot;
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IEnumerable<TraversalNode> Members

        public IEnumerator<TraversalNode> GetEnumerator()
        {
            return GetTraversalList().GetEnumerator();
        }

        #endregion

        #region ITypedList Members

        /// <summary>
        /// listAccessors is ignored; the columns come from the registry, or are an empty read-only
        /// collection when there is no registry.
        /// </summary>
        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            if (mPropertyRegistry != null)
            {
                return mPropertyRegistry.GetCollection();
            }

            return new PropertyDescriptorCollection(new PropertyDescriptor[] { }, true);
        }

        #endregion

        #region ITypedList Members

        public PropertyDescriptorCollection GetItemProperties()
        {
            return GetItemProperties(null);
        }

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return Name;
        }

        public virtual string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }

        #endregion

        #region Properties that require regeneration of the entire traversal

        /// <summary>
        /// Assigning only marks the data model dirty; the old nodes stay visible until
        /// ResetTraversalList.
        /// </summary>
        public virtual Traversal Traversal
        {
            get
            {
                return mTraversal;
            }
            set
            {
                mTraversal = value;
                DataModelDirty = true;
            }
        }

        #endregion

        #region Events

        public event EventHandler TraversalDirty;

        /// <summary>
        /// Marks the filtered list dirty, which raises TraversalDirty only on a false-to-true
        /// change.
        /// </summary>
        public virtual void HandleFilterChanged(object sender, EventArgs e)
        {
            FilteredListDirty = true;
        }

        /// <summary>
        /// A TraversalChanged from any bound node forces a full traversal rerun on the next reset.
        /// </summary>
        public virtual void HandleTraversalChanged(object sender, EventArgs e)
        {
            DataModelDirty = true;
        }

        public virtual void HandleNodePropertyChanged(object sender, EventArgs e)
        {
            if (mIsResettingTraversalList)
            {
                return;
            }

            // While any filter is enabled, a changed value can change which nodes pass, so the
            // filter is marked for rebuild instead of a single item change being raised.
            if (mFilterModel != null && mFilterModel.IsAnyFilterEnabled())
            {
                FilteredListDirty = true;
                return;
            }

            TraversalNode node = sender as TraversalNode;

            if (node != null)
            {
                RaiseTraversalNodeItemChanged(node);
            }
        }

        #endregion

        /// <summary>
        /// Reruns the traversal when the data model is dirty, refilters when the filter is dirty,
        /// then notifies mListResetChanged and ListReset; old nodes are discarded only after those
        /// notifications.
        /// </summary>
        public void ResetTraversalList()
        {
            try
            {
                mIsResettingTraversalList = true;
                OnListResetting();

                /* Discard old traversal list */
                List<TraversalNode> oldTraversalNodeList = null;
                TraversalNode oldTraversalNode = null;

                // Without a dirty data model the existing nodes are kept, and only ApplyFilter may
                // do work; it returns at once when the filter is clean.
                if (DataModelDirty)
                {
                    // The old list and root are set aside rather than discarded now, so they can
                    // be discarded only after listeners have seen the reset.
                    oldTraversalNodeList = mTraversalNodeList;
                    mTraversalNodeList = null;
                    oldTraversalNode = mRootTraversalNode;
                    mRootTraversalNode = null;
                    mFilteredList = null;
                    mNodeIndex.Clear();

                    /* Create new traversal list */
                    if (Traversal != null)
                    {
                        mTraversalNodeList = Traversal.RunTraversal();
                        // Nodes are bound before the root is removed, so an excluded root still
                        // stays in the key index and stays subscribed.
                        mTraversalNodeList.ForEach(BindNode);

                        mRootTraversalNode = Traversal.CurrentRootNode;

                        if (!IncludeTraversalRoot)
                        {
                            mTraversalNodeList.Remove(Traversal.CurrentRootNode);
                        }
                    }
                    else
                    {
                        mTraversalNodeList = new List<TraversalNode>();
                    }

                    // The field is set directly, so no TraversalDirty is raised in the middle of
                    // the rebuild; new nodes always need filtering and index caching.
                    mFilteredListDirty = true;
                    // Clearing the flag raises nothing, since only false-to-true changes notify.
                    DataModelDirty = false;
                }

                ApplyFilter();

                // ListChanged subscribers hear the reset first, then ListReset subscribers.
                DelegateCaller.Call(mListResetChanged, this, new ListChangedEventArgs(ListChangedType.Reset, 0));
                RaiseListReset();

                /* Discard old traversal list */
                if (oldTraversalNodeList != null)
                {
                    oldTraversalNodeList.ForEach(DiscardNode);
                }

                // DiscardNode ignores null, so this does nothing when the root was not replaced.
                DiscardNode(oldTraversalNode);
            }

            finally
            {
                // Clearing the flag in finally lets node change handling resume even when the
                // traversal or a handler throws.
                mIsResettingTraversalList = false;
            }
        }

        public bool IncludeTraversalRoot
        {
            get
            {
                return mIncludeTraversalRoot;
            }
            // The setter marks the data model dirty only when a traversal exists; otherwise the
            // value is just stored for the next run.
            set
            {
                mIncludeTraversalRoot = value;

                if (Traversal != null)
                {
                    DataModelDirty = true;
                }
            }
        }

        public bool IncludeFilteredParents
        {
            get
            {
                return mIncludeFilteredParents;
            }
            set
            {
                if (mIncludeFilteredParents == value)
                {
                    return;
                }

                mIncludeFilteredParents = value;

                // Turning inclusion on rebuilds the filter only when the filtered list is shorter
                // than the full list; if it has all 10 of 10 nodes, that marks nothing. Turning it
                // off always does, since appended parents may have filled the list up to 10.
                if (mFilteredList != null
                    && mTraversalNodeList != null
                    && (!value || mFilteredList.Count < mTraversalNodeList.Count)
                )
                {
                    FilteredListDirty = true;
                }
            }
        }

        public bool IgnoreFilters
        {
            get
            {
                return mIgnoreFilters;
            }
            // Setting this marks nothing dirty; it takes effect at the next ApplyFilter that finds
            // the filtered list dirty.
            set
            {
                mIgnoreFilters = value;
            }
        }

        #region Private Properties

        protected virtual bool DataModelDirty
        {
            get
            {
                return mDataModelDirty;
            }
            // TraversalDirty fires only on a false-to-true change, so repeated invalidation
            // notifies once until a reset clears the flag.
            set
            {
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

        protected virtual bool FilteredListDirty
        {
            get
            {
                return mFilteredListDirty;
            }
            // Same single-notification rule as DataModelDirty, for the filtered list.
            set
            {
                if (value != mFilteredListDirty)
                {
                    mFilteredListDirty = value;

                    if (mFilteredListDirty)
                    {
                        OnTraversalDirty();
                    }
                }
            }
        }

        #endregion

        #region OnXxx and RaiseXxx methods

        protected virtual void OnTraversalDirty()
        {
            DelegateCaller.Call(TraversalDirty, this, EventArgs.Empty);
        }

        protected virtual void OnTraversalNodeItemChanged(TraversalNodeItemChangedEventArgs e)
        {
            DelegateCaller.Call(TraversalNodeItemChanged, this, e);
        }

        protected virtual void RaiseTraversalNodeItemChanged(TraversalNode changedNode)
        {
            OnTraversalNodeItemChanged(new TraversalNodeItemChangedEventArgs(changedNode));
        }

        protected virtual void OnListReset(ListChangedEventArgs e)
        {
            DelegateCaller.Call(ListReset, this, e);
        }

        protected virtual void RaiseListReset()
        {
            OnListReset(new ListChangedEventArgs(ListChangedType.Reset, 0));
        }

        protected virtual void OnListResetting()
        {
            DelegateCaller.Call(ListResetting, this, EventArgs.Empty);
        }

        protected virtual void OnPropertyRegistryChanged(ListChangedEventArgs e)
        {
            DelegateCaller.Call(PropertyRegistryChanged, this, e);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the nodes, clears the event fields, and detaches from the filter model and the
        /// registry through their setters, which remove this object's handlers; called from the
        /// finalizer it leaves these managed objects alone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing) return;

            ReleaseTraversalNodes();

            TraversalNodeItemChanged = null;
            ListReset = null;

            TraversalDirty = null;

            // Setting FilterModel to null marks the filtered list dirty, but TraversalDirty was
            // cleared just above, so no handler runs.
            FilterModel = null;
            PropertyRegistry = null;

            mSortSpecification = null;

            Traversal = null;

            mDisposed = true;

            GC.SuppressFinalize(this);
        }

        #endregion

        #region Supporting methods

        /// <summary>
        /// Subscribes to the node's change events and indexes it by ID; a later node with the same
        /// ID replaces the earlier one in the index.
        /// </summary>
        private void BindNode(TraversalNode node)
        {
            if (node != null)
            {
                node.NodePropertyChanged += HandleNodePropertyChanged;
                node.TraversalChanged += HandleTraversalChanged;
                mNodeIndex[node.ID] = node;
            }
        }

        /// <summary>
        /// Makes a node drop its references and marks it as not listed with CachedListIndex -1;
        /// null is ignored.
        /// </summary>
        private void DiscardNode(TraversalNode node)
        {
            if (node != null)
            {
                node.DropReferences();
                node.CachedListIndex = -1;
            }
        }

        /// <summary>
        /// Rebuilds the visible list only when the filtered list is dirty, and refreshes each
        /// node's cached position.
        /// </summary>
        private void ApplyFilter()
        {
            if (!FilteredListDirty)
            {
                return;
            }

            if (FilterModel != null)
            {
                // Removing and then adding leaves exactly one subscription, whether or not one
                // existed; this restores the hook that ReleaseTraversalNodes removed.
                FilterModel.PropertyChanged -= HandleFilterChanged;
                FilterModel.PropertyChanged += HandleFilterChanged;
            }

            FilteredListDirty = false;

            // Every node is first reset to -1, so nodes left hidden keep -1.
            ResetCachedTraversalListIndices();

            // A filter applies only when filters are not ignored, a model exists and some filter
            // is enabled; otherwise the full list is visible.
            if (!IgnoreFilters && mFilterModel != null && mFilterModel.IsAnyFilterEnabled())
            {
                mFilteredList = new List<TraversalNode>(GetUnfilteredTraversalList());
                // RemoveAll drops every node for which FilterModel.Filter returns true.
                mFilteredList.RemoveAll(mFilterModel.Filter);
                // Indices are cached before parents are appended, so the passing nodes get 0 to
                // n-1.
                CacheTraversalListIndices();

                if (IncludeFilteredParents)
                {
                    AddParentsToFilteredList();
                }
            }
            else
            {
                mFilteredList = null;
                CacheTraversalListIndices();
            }

            // The rebuilt view is in traversal order, so a stored sort is applied again.
            if (IsSorted)
            {
                GetTraversalList().Sort(new PropertySortComparer(mSortSpecification));
                CacheTraversalListIndices();
            }
        }

        /// <summary>
        /// Walks up from each surviving node and collects ancestors until it reaches null, a parent
        /// that passed the filter, or the root when the root is excluded. Each collected parent
        /// gets the next index after the survivors; with 3 survivors the first added parent gets 3,
        /// the next 4. Parents are appended after all survivors.
        /// </summary>
        private void AddParentsToFilteredList()
        {
            List<TraversalNode> parentList = new List<TraversalNode>();

            foreach (TraversalNode node in mFilteredList)
            {
                for (TraversalNode parentNode = node.ParentNode;
                    parentNode != null
                        && (!parentNode.PassedFilter
                            && (IncludeTraversalRoot || parentNode != Traversal.CurrentRootNode)
                        );
                    parentNode = parentNode.ParentNode
                )
                {
                    parentNode.CachedListIndex = mFilteredList.Count + parentList.Count;
                    parentList.Add(parentNode);
                }
            }

            mFilteredList.AddRange(parentList);
        }

        /// <summary>
        /// A node passes if it is not filtered, or, when parents are included, if any of its
        /// children passes, checked recursively down the tree.
        /// </summary>
        private bool NodePassesFilter(TraversalNode node)
        {
            // check whether node is filtered
            if (FilterModel == null || !FilterModel.Filter(node))
            {
                return true;
            }

            if (IncludeFilteredParents && 0 < node.Children.Count)
            {
                foreach (TraversalNode child in node.Children)
                {
                    // check if any child is not filtered
                    if (NodePassesFilter(child))
                    {
                        return true;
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

        /// <summary>
        /// Returns the filtered list when one exists, otherwise the full list; every public read
        /// goes through here.
        /// </summary>
        private List<TraversalNode> GetTraversalList()
        {
            List<TraversalNode> list = GetFilteredTraversalList();

            if (list == null)
            {
                list = GetUnfilteredTraversalList();
            }

            return list;
        }

        /// <summary>
        /// Stores each visible node's position so the node knows where it sits in the list.
        /// </summary>
        private void CacheTraversalListIndices()
        {
            int index = 0;

            foreach (TraversalNode node in GetTraversalList())
            {
                node.CachedListIndex = index;
                ++index;
            }
        }

        /// <summary>
        /// Covers the full list, including nodes that the filter hides.
        /// </summary>
        private void ResetCachedTraversalListIndices()
        {
            foreach (TraversalNode node in GetUnfilteredTraversalList())
            {
                node.CachedListIndex = -1;
            }
        }

        #endregion
    }
}
