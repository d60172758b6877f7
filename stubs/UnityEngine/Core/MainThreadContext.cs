// Stands in for the Unity engine (UnityEngine.CoreModule): the synchronization context of the main thread. As in the
// engine, an `await` started on the main thread continues there, in the player loop (at the start of the next
// frame), and an exception that escapes an async void method is logged rather than ending the program.
using System;
using System.Threading;

namespace UnityEngine
{
	internal sealed class MainThreadContext : SynchronizationContext
	{
		internal static readonly MainThreadContext s_Instance = new MainThreadContext();
		static Thread s_MainThread;

		// On the thread that drives the engine, while a frame runs (awaits started by the game's code continue in the
		// player loop; a test runner's own awaits between frames keep their context). Returns the context to restore.
		internal static SynchronizationContext Enter()
		{
			s_MainThread = Thread.CurrentThread;
			SynchronizationContext l_previous = Current;
			if (l_previous != s_Instance)
				SetSynchronizationContext(s_Instance);
			return l_previous;
		}

		internal static void Leave(SynchronizationContext previous)
		{
			if (previous != s_Instance)
				SetSynchronizationContext(previous);
		}

		public override void Post(SendOrPostCallback d, object state)
		{
			Engine.s_FromOtherThreads.Enqueue(() => d(state));
		}

		public override void Send(SendOrPostCallback d, object state)
		{
			if (Thread.CurrentThread == s_MainThread)
			{
				d(state);
				return;
			}
			using (ManualResetEventSlim l_done = new ManualResetEventSlim())
			{
				Exception l_error = null;
				Post(s =>
				{
					try
					{
						d(s);
					}
					catch (Exception l_e)
					{
						l_error = l_e;
					}
					finally
					{
						l_done.Set();
					}
				}, state);
				l_done.Wait();
				if (l_error != null)
					throw new InvalidOperationException("Send failed on the main thread", l_error);
			}
		}

		public override SynchronizationContext CreateCopy() { return this; }
	}
}
