using System;
using System.ComponentModel;
using System.Collections.Generic;

using CSharpUtilities;

namespace ExplorerFramework
{
	/// <summary>
	/// Maintains the set of properties available to all children of the same root
	/// node.
	/// </summary>
	public class PropertyRegistry
	{
		#region Constructor
		
		/// <summary>
		/// Constructor that adds in the fobidden properties "ID" and "ParentID",
		/// allowing Hierarchical Search (using i.e. DataTraversal) to be used.
		/// </summary>
		public PropertyRegistry()
		{
			// Both descriptors come from TraversalNode itself, so ID and ParentID are registered
			// before any inheritor property. They are written straight into the dictionary, so no
			// RegistryChanged event is raised for them.
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(
				typeof(TraversalNode)
			);
			
			mPropertyCollection[KeyFieldName] = properties[KeyFieldName];
			mPropertyCollection[ParentFieldName] = properties[ParentFieldName];
		}
		
		#endregion //Constructor
		
		
		#region Members
		
		/// <summary>
		/// Adds in a new property. If this property replaces an existing one
		/// registered under the same name, the PropertyChanged event is raised,
		/// otherwise the PropertyAdded event is raised.
		/// </summary>
		/// <param name="property">
		/// The property to add to the registry.
		/// </param>
		public void AddProperty(PropertyDescriptor property)
		{
			// The key is checked before the write because afterwards it is always present, and the
			// added-or-replaced distinction would be lost.
			bool wasContained = mPropertyCollection.ContainsKey(property.Name);

			mPropertyCollection[property.Name] = property;

			if(wasContained)
			{
				// The descriptor that was replaced is not disposed here. Only RemoveProperty
				// disposes a descriptor.
				RaisePropertyChanged(property);
			}
			else
			{
				RaisePropertyAdded(property);
			}
		}
		/// <summary>
		/// Returns the named property. If there is no property registered under
		/// the requested name, the property returned is null.
		/// </summary>
		/// <param name="name">
		/// The name of the requested property.
		/// </param>
		public PropertyDescriptor GetProperty(string name)
		{
			PropertyDescriptor property = null;
			// A missing name leaves property null rather than throwing. A null name throws
			// ArgumentNullException from string.Intern.
			mPropertyCollection.TryGetValue(string.Intern(name), out property);
			
			return property;
		}
		/// <summary>
		/// Removes a property from the registry, if the property is present.
		/// This method calls RemoveProperty(string) with the name of the
		/// PropertyDescriptor.
		/// </summary>
		/// <param name="property">
		/// The property to remove from the registry.
		/// </param>
		public void RemoveProperty(PropertyDescriptor property)
		{
			RemoveProperty(property.Name);
		}
		/// <summary>
		/// Removes a property from the registry, if the property is present.
		/// </summary>
		/// <param name="propertyName">
		/// The unique name of the property to remove.
		/// </param>
		public void RemoveProperty(string propertyName)
		{
			PropertyDescriptor property = null;
			
			// An unknown name is ignored and raises no event.
			if(mPropertyCollection.TryGetValue(propertyName, out property))
			{
				// The entry is removed and the event raised before disposal, so handlers still
				// receive a descriptor that has not yet been disposed.
				mPropertyCollection.Remove(propertyName);
				RaisePropertyDeleted(property);
				
				IDisposable disposable = property as IDisposable;
				
				if(disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		/// <summary>
		/// Returns the PropertyDescriptorCollection of properties currently
		/// registered in the PropertyRegistry
		/// </summary>
		public PropertyDescriptorCollection GetCollection()
		{
			// The true argument makes the returned collection read-only, so callers cannot add to
			// the registry through it.
			return new PropertyDescriptorCollection(
				ArrayProducer.ToArray<PropertyDescriptor>(mPropertyCollection.Values), true
			);
		}
		
		#endregion //Members
		#region Events
		
		/// <summary>
		/// Occurs when either a new property is added into the PropertyRegistry,
		/// when a property is removed from the PropertyRegistry, or when a property
		/// already registered is edited.
		/// </summary>
		public event ListChangedEventHandler RegistryChanged
		{
			add { RegistryChangedEvent.AddHandler(value); }
			remove { RegistryChangedEvent.RemoveHandler(value); }
		}
		/// <summary>
		/// Raises the RegistryChanged event with this PropertyRegistry as the
		/// sender.
		/// </summary>
		/// <param name="e">
		/// The ListChangedEventArgs to send to the RegistryChanged handlers.
		/// </param>
		protected virtual void OnRegistryChanged(ListChangedEventArgs e)
		{
			RegistryChangedEvent.Raise(this, e);
		}
		/// <summary>
		/// Calls OnRegistryChanged with a ListChangedEventArgs containing the
		/// contextural key information.
		/// </summary>
		/// <param name="property">
		/// The property that has just been added to the PropertyRegsitry.
		/// </param>
		private void RaisePropertyAdded(PropertyDescriptor property)
		{
			OnRegistryChanged(
				new ListChangedEventArgs(ListChangedType.PropertyDescriptorAdded, property)
			);
		}
		/// <summary>
		/// Calls OnRegistryChanged with a ListChangedEventArgs containing the
		/// contextural key information.
		/// </summary>
		/// <param name="property">
		/// The property that has just been replaced in the PropertyRegsitry.
		/// </param>
		private void RaisePropertyChanged(PropertyDescriptor property)
		{
			OnRegistryChanged(
				new ListChangedEventArgs(ListChangedType.PropertyDescriptorChanged, property)
			);
		}
		/// <summary>
		/// Calls OnRegistryChanged with a ListChangedEventArgs containing the
		/// contextural key information.
		/// </summary>
		/// <param name="property">
		/// The property that has just been removed from the PropertyRegsitry.
		/// </param>
		private void RaisePropertyDeleted(PropertyDescriptor property)
		{
			OnRegistryChanged(
				new ListChangedEventArgs(ListChangedType.PropertyDescriptorDeleted, property)
			);
		}
		
		#endregion //Events
		#region Properties & Strings
		
		/// <summary>
		/// The name of the TraversalNode's ID field.
		/// </summary>
		public virtual string KeyFieldName { get { return KEY_FIELD_NAME; } }
		/// <summary>
		/// Interned so the key names share one instance with the interned names GetProperty looks
		/// up.
		/// </summary>
		private readonly string KEY_FIELD_NAME = string.Intern("ID");
		
		/// <summary>
		/// The name of the TraversalNode's ParentID field.
		/// </summary>
		public virtual string ParentFieldName { get { return PARENT_FIELD_NAME; } }
		private readonly string PARENT_FIELD_NAME = string.Intern("ParentID");
		
		#endregion //Properties & Strings
		#region Fields
		
		private readonly Dictionary<string, PropertyDescriptor> mPropertyCollection =
			new Dictionary<string, PropertyDescriptor>();
		private WeakEvent RegistryChangedEvent = new WeakEvent();
		
		#endregion //Fields
	}
}
