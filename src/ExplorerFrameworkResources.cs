/*
 * Loads this assembly's XAML resource dictionary once and exposes it for looking up localized
 * display names.
 */
using System;

namespace ExplorerFramework
{
    internal abstract class ExplorerFrameworkResources
    {
        /// <summary>
        /// Runs on first access; the component URI is built from the assembly name, and if loading
        /// fails, that access and every later one throw TypeInitializationException.
        /// </summary>
        static ExplorerFrameworkResources()
        {
            Resources = (System.Windows.ResourceDictionary)System.Windows.Application.LoadComponent(new Uri("/" + typeof(ExplorerFrameworkResources).Assembly.GetName().Name + ";component/Resources/AssemblyResources.xaml", UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// Assigned only by the static constructor.
        /// </summary>
        internal static System.Windows.ResourceDictionary Resources
        {
            get;
            private set;
        }
    }
}
