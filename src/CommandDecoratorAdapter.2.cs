/*
 * Wraps another Command and passes its name, cancelability, validation, execution and cancellation
 * through to it. Subclasses can then override only the parts they change.
 */
namespace ExplorerFramework
{
    public class CommandDecoratorAdapter : Command
    {
        public CommandDecoratorAdapter(Command wrappedCommand)
        {
            mWrappedCommand = wrappedCommand;
        }

        /// <summary>
        /// Only the setter is overridden, so reads use the base getter. Setting the value on both
        /// objects keeps the wrapped command bound to the same Explorer as this adapter.
        /// </summary>
        public override Explorer Explorer
        {
            set
            {
                base.Explorer = value;
                mWrappedCommand.Explorer = value;
            }
        }

        public override string Name
        {
            get { return mWrappedCommand.Name; }
        }

        public override bool Cancelable
        {
            get { return mWrappedCommand.Cancelable; }
        }

        #region Command Members

        public override bool IsValid()
        {
            return mWrappedCommand.IsValid();
        }

        public override void Execute()
        {
            mWrappedCommand.Execute();
        }

        public override void Cancel()
        {
            mWrappedCommand.Cancel();
        }

        #endregion

        /// <summary>
        /// Exposes the inner command, so callers can unwrap nested decorators.
        /// </summary>
        public Command WrappedCommand
        {
            get { return mWrappedCommand; }
        }

        private readonly Command mWrappedCommand;
    }
}
