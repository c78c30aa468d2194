using System.ComponentModel;

namespace ExplorerFramework
{
	/// <summary>
	/// Interface for a PropertyDescriptor that decorates another PropertyDescriptor.
	/// </summary>
	public interface PropertyDescriptorDecorator
	{
		/// <summary>
		/// The descriptor that this one wraps.
		/// </summary>
		PropertyDescriptor DecoratedDescriptor { get; }
	}
} // End Namespace
