/*
 * Base for a single filter condition: subclasses decide per node in Filter, and changes to Enabled
 * are announced through PropertyChanged.
 */
using System.ComponentModel;

namespace ExplorerFramework
{
    public abstract class FilterItem : IFilterItem
    {
        #region Public Constant Properties

        /// <summary>
        /// Raised as the property name when Enabled changes.
        /// </summary>
        public static readonly string EnabledPropertyName = "Enabled";

        #endregion


        #region Constructor

        /// <summary>
        /// Protected, so only subclasses create instances.
        /// </summary>
        protected FilterItem()
        { }
        #endregion



        #region Implement IFilterItem

        /// <summary>
        /// This method is at the core of any implementation of IFilterItem.  An instance of IFilterItem will
        /// be queried repeatedly against hosts to determine if the host should be filtered out (deleted) or
        /// be visible to the user.  When a filter predicate returns true, the node in question is never shown.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public abstract bool Filter(TraversalNode node);
        #endregion



        #region Private Instance Fields

        /// <summary>
        /// New filters start disabled.
        /// </summary>
        private bool mEnabled = false;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public virtual bool Enabled
        {
            get
            {
                return mEnabled;
            }
            set
            {
                // Notifies only when the value actually changes, so setting the same value twice
                // raises one event at most.
                if (value != mEnabled)
                {
                    mEnabled = value;
                    OnPropertyChanged(EnabledPropertyName);
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Fired when any public property is changed.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region OnXxx and RaiseXxx methods

        /// <summary>
        /// This event delegate is called whenever a public property is changed.
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Sends the property name through DelegateCaller to any PropertyChanged subscribers.
            CSharpUtilities.DelegateCaller.Call(PropertyChanged, this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }

}
