/*
 * Exposes the PropertyDescriptor that an implementing type wraps, through one read-only property.
 */
using System.ComponentModel;

namespace ExplorerFramework
{
  /// <summary>
  /// Interface to expose the decorated property descriptor.
  /// </summary>
  public interface PropertyDescriptorDecorator
  {
    PropertyDescriptor DecoratedDescriptor { get;}
  }
}
