using System;
using System.Windows.Forms;

using CSharpUtilities;


namespace ExplorerFramework {
  /// <summary>A class that represents a command that can be checked.</summary>
  public abstract class CheckableCommand : Command, ICheckable {

    /// <summary>Gets or sets a value indicating whether the command is checked.</summary>
    public virtual bool Checked {
      get { return mChecked; }
      set { }
    }

    /// <summary>Gets or sets the context object that represents the application.</summary>
    public override Explorer Explorer {
      get {
        return base.Explorer;
      }
      set {
        base.Explorer = value;
        // Recompute only after the base property is set, so IsChecked sees the new Explorer.
        UpdateCheckedState();
      }
    }

    /// <summary>When overridden, determines whether the command is checked.</summary>
    protected abstract bool IsChecked();


    /// <summary>Updates the checked state of the command by calling the IsChecked method
    /// and raises the CheckedChanged event if the state has changed.</summary>
    protected void UpdateCheckedState() {
      bool oldChecked = mChecked;
      mChecked = IsChecked();
      // CheckedChanged fires only on a real change; a recompute that gives the same value raises
      // nothing.
      if(oldChecked != mChecked) {
        RaiseCheckedChanged();
      }
    }

    /// <summary>Raises the CheckedChanged event.</summary>
    protected void RaiseCheckedChanged() {
      DelegateCaller.Call(CheckedChanged, this, EventArgs.Empty);
    }

    /// <summary>Occurs when the Checked property has changed.</summary>
    public event EventHandler CheckedChanged;


    /// <summary>Gets a value indicating whether the command can be canceled.</summary>
    public override bool Cancelable {
      get { return false; }
    }

    /// <summary>Returns a value indicating whether the command is valid and can be committed.</summary>
    public override bool IsValid() {
      return true;
    }

    /// <summary>Cancels the command. This command does nothing on cancel.</summary>
    public override void Cancel() {
    }

    /// <summary>
    /// Starts false, so attaching to an Explorer raises CheckedChanged only if IsChecked returns
    /// true.
    /// </summary>
    private bool mChecked;
  }
}
