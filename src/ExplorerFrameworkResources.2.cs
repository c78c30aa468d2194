/*
 * Loads this assembly's WPF resource dictionary once and exposes it, so comparison DisplayName
 * getters can look up their text by key.
 */
using System;

namespace ExplorerFramework
{
	abstract class ExplorerFrameworkResources
	{
		internal static System.Windows.ResourceDictionary Resources { get; private set; }
		static ExplorerFrameworkResources()
		{
			// The pack URI is built from the assembly's own name, so it resolves inside this
			// assembly whichever application hosts it.
			Resources = (System.Windows.ResourceDictionary)System.Windows.Application.LoadComponent(new Uri("/" + typeof(ExplorerFrameworkResources).Assembly.GetName().Name + ";component/Resources/AssemblyResources.xaml", UriKind.RelativeOrAbsolute));
		}
	}
}
