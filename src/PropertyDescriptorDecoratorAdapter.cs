/*
 * Wraps a PropertyDescriptor and sends value access, reset, serialization checks, type information
 * and the display name to it. Subclasses can override only what they change. Disposing the adapter
 * also disposes the wrapped descriptor when that descriptor is IDisposable.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using CSharpUtilities;

namespace ExplorerFramework
{
    public class PropertyDescriptorDecoratorAdapter : PropertyDescriptor, PropertyDescriptorDecorator, IDisposable
    {

        /// <summary>
        /// The name and attributes are given to the base constructor, while DisplayName is read
        /// from the wrapped descriptor on every call.
        /// </summary>
        public PropertyDescriptorDecoratorAdapter(PropertyDescriptor decorated)
            : base(decorated.Name, ArrayProducer.ToArray<Attribute>(decorated.Attributes))
		{
			mDecoratedDescriptor = decorated;
		}

		#region PropertyDescriptorDecorator Members

		public PropertyDescriptor DecoratedDescriptor
		{
			get { return mDecoratedDescriptor; }
		}

		public override string DisplayName
		{
			get
			{
				return mDecoratedDescriptor.DisplayName;
			}
		}

		#endregion

		public override bool CanResetValue(object component)
		{
			return DecoratedDescriptor.CanResetValue(component);
		}

		public override Type ComponentType
		{
			get { return DecoratedDescriptor.ComponentType; }
		}

		/// <summary>
		/// The component is passed through unchanged, so the wrapped descriptor must accept the
		/// same component objects.
		/// </summary>
		public override object GetValue(object component)
		{
			return DecoratedDescriptor.GetValue(component);
		}

		public override bool IsReadOnly
		{
			get { return DecoratedDescriptor.IsReadOnly; }
		}

		public override Type PropertyType
		{
			get { return DecoratedDescriptor.PropertyType; }
		}

		public override void ResetValue(object component)
		{
			DecoratedDescriptor.ResetValue(component);
		}

		public override void SetValue(object component, object value)
		{
			DecoratedDescriptor.SetValue(component, value);
		}

		public override bool ShouldSerializeValue(object component)
		{
			return DecoratedDescriptor.ShouldSerializeValue(component);
		}

		#region IDisposable implementation
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Only the first Dispose(true) disposes the wrapped descriptor.
			if (!mDisposed && disposing)
			{
				var disposable = mDecoratedDescriptor as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}

			// This is set even when disposing is false, so a later Dispose(true) no longer
			// disposes the wrapped descriptor.
			mDisposed = true;
		}

		#endregion

		private readonly PropertyDescriptor mDecoratedDescriptor;
		private bool mDisposed;
    }
}
