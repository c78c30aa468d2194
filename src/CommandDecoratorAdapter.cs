/*
 * Wraps another command and forwards its name, cancel support, validity, Execute and Cancel to it,
 * so a subclass can override just the members it needs to change.
 */
namespace ExplorerFramework
{
    public class CommandDecoratorAdapter : Command
    {
        #region Fields

        private readonly Command mWrappedCommand;

        #endregion //Fields

        public CommandDecoratorAdapter(Command wrappedCommand)
        {
            mWrappedCommand = wrappedCommand;
        }

        /// <summary>
        /// Only the setter is overridden. It stores the explorer in the base field, which the
        /// inherited getter reads, and also passes it to the wrapped command so both act on the
        /// same explorer.
        /// </summary>
        public override Explorer Explorer
        {
            set
            {
                base.Explorer = value;
                mWrappedCommand.Explorer = value;
            }
        }

        #region Properties
        public override string Name
        {
            get
            {
                return mWrappedCommand.Name;
            }
        }
        public override bool Cancelable
        {
            get
            {
                return mWrappedCommand.Cancelable;
            }
        }
        #endregion //Properties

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

        public Command WrappedCommand
        {
            get
            {
                return mWrappedCommand;
            }
        }
    }
}
