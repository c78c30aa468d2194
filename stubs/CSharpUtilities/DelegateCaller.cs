/*
 * Stand-in for the maker's utility library: raises an event through a handler that may be null.
 * A handler's exception comes out unchanged.
 */
using System;
using System.ComponentModel;

namespace CSharpUtilities
{
	public static class DelegateCaller
	{
		public static void Call(EventHandler handler, object sender, EventArgs e)
		{
			if (handler != null) handler(sender, e);
		}

		public static void Call<TEventArgs>(EventHandler<TEventArgs> handler, object sender, TEventArgs e)
			where TEventArgs : EventArgs
		{
			if (handler != null) handler(sender, e);
		}

		public static void Call(PropertyChangedEventHandler handler, object sender, PropertyChangedEventArgs e)
		{
			if (handler != null) handler(sender, e);
		}

		public static void Call(ListChangedEventHandler handler, object sender, ListChangedEventArgs e)
		{
			if (handler != null) handler(sender, e);
		}
	}
}
