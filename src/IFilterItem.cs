/*
 * Declares a node test that can be switched on and off, with changes reported through
 * INotifyPropertyChanged.
 */
using ExplorerFramework;
using System.ComponentModel;

namespace ExplorerFramework
{
  public interface IFilterItem : INotifyPropertyChanged
  {
    //is this filter in use?
    bool Enabled { get; set; }

    bool Filter(TraversalNode node);
  }
}
