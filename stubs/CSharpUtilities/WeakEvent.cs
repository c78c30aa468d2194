/*
 * Stand-in for the maker's utility library: an event whose handlers hold their targets weakly, so
 * a subscriber that nothing else references can be collected. Raise calls the live handlers in
 * the order they were added and forgets the collected ones.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace CSharpUtilities
{
	public class WeakEvent
	{
		private readonly List<Entry> mEntries = new List<Entry>();

		public void AddHandler(Delegate handler)
		{
			if (handler == null) return;
			foreach (Delegate single in handler.GetInvocationList())
			{
				mEntries.Add(new Entry(single));
			}
		}

		public void RemoveHandler(Delegate handler)
		{
			if (handler == null) return;
			foreach (Delegate single in handler.GetInvocationList())
			{
				int index = mEntries.FindIndex(entry => entry.Matches(single));
				if (index >= 0) mEntries.RemoveAt(index);
			}
		}

		public void Raise(object sender, EventArgs e)
		{
			// The live handlers are taken first, so a handler may add or remove handlers.
			var live = new List<Delegate>();
			mEntries.RemoveAll(entry => entry.IsDead);
			foreach (Entry entry in mEntries)
			{
				Delegate handler = entry.CreateHandler();
				if (handler != null) live.Add(handler);
			}
			foreach (Delegate handler in live)
			{
				try
				{
					handler.DynamicInvoke(sender, e);
				}
				catch (TargetInvocationException ex)
				{
					ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
				}
			}
		}

		private class Entry
		{
			private readonly Type mType;
			private readonly MethodInfo mMethod;
			private readonly WeakReference mTarget;

			public Entry(Delegate handler)
			{
				mType = handler.GetType();
				mMethod = handler.Method;
				mTarget = handler.Target != null ? new WeakReference(handler.Target) : null;
			}

			public bool IsDead
			{
				get { return mTarget != null && !mTarget.IsAlive; }
			}

			public bool Matches(Delegate handler)
			{
				return handler.GetType() == mType && handler.Method == mMethod
					&& (mTarget == null ? handler.Target == null : ReferenceEquals(mTarget.Target, handler.Target));
			}

			public Delegate CreateHandler()
			{
				if (mTarget == null) return Delegate.CreateDelegate(mType, mMethod);
				object target = mTarget.Target;
				return target != null ? Delegate.CreateDelegate(mType, target, mMethod) : null;
			}
		}
	}
}
