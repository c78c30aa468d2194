using System;
using System.ComponentModel;
using CSharpUtilities;

namespace ExplorerFramework
{
	/// <summary>
	/// Generic equivalent of .NET's PropertyDescriptor type, that allows for
	/// the inheritor to specify the type of the component and the type of the
	/// property.
	/// </summary>
	/// <typeparam name="ComponentType_">
	/// The component type that contains the property being described by this
	/// object.
	/// </typeparam>
	/// <typeparam name="PropertyType_">
	/// The type of the property that is being described by this object.
	/// </typeparam>
	public abstract class GenericPropertyDescriptor<ComponentType_, PropertyType_> : PropertyDescriptor
	{
		#region Constructor
		
		/// <summary>
		/// The attributes come from PropertyType_ itself, such as a TypeConverter declared on that
		/// type, not from any member.
		/// </summary>
		public GenericPropertyDescriptor(string name) : base(
			name, ArrayProducer.ToArray<Attribute>(TypeDescriptor.GetAttributes(typeof(PropertyType_)))
		)
		{}
		public GenericPropertyDescriptor(string propertyName, string displayName) : base(
			propertyName, ArrayProducer.ToArray<Attribute>(TypeDescriptor.GetAttributes(typeof(PropertyType_)))
		)
		{
			// A null displayName falls back to base.DisplayName.
			mDisplayName = displayName;
		}
		
		#endregion //Constructor
		#region Members
		
		protected abstract object DoGetValue(ComponentType_ component);
		protected abstract void DoSetValue(ComponentType_ component, PropertyType_ property);
		
		#endregion //Members
		#region Properties
		
		/// <summary>
		/// Reset is unsupported: CanResetValue is always false and ResetValue does nothing.
		/// </summary>
		public override bool CanResetValue(object component)
		{
			return false;
		}
		public override Type ComponentType
		{
			get { return typeof(ComponentType_); }
		}
		public override object GetValue(object component)
		{
			// A null component, or one of another type, reads as null instead of throwing.
			if (component is ComponentType_)
			{
				return DoGetValue((ComponentType_)component);
			}
			
			return null;
		}
		public override bool IsReadOnly
		{
			get { return false; }
		}
		public override Type PropertyType
		{
			get { return typeof(PropertyType_); }
		}
		public override string DisplayName
		{
			get
			{
				return mDisplayName != null
					? mDisplayName
					: base.DisplayName;
			}
		}

		#endregion //Properties
		#region Overrides
		
		public override void ResetValue(object component)
		{}
		public override void SetValue(object component, object value)
		{
			// A value that is not a PropertyType_ is ignored without error, including null. An
			// override of IsReadOnly returning true blocks all writes.
			if (!IsReadOnly && component is ComponentType_ && value is PropertyType_)
			{
				DoSetValue((ComponentType_)component, (PropertyType_)value);
			}
		}
		/// <summary>
		/// Always false, so designers never persist these values.
		/// </summary>
		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}
		
		#endregion //Overrides
		
		private string mDisplayName;
	}
}
