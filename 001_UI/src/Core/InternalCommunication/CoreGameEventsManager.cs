using System;
using System.Collections.Generic;
using Development.Logging;

namespace Core.InternalCommunication
{
	/// <summary>
	/// The game's event bus. Handlers are kept per event type; a publish calls the handlers of
	/// the event's own type, the most recently subscribed first (a popup shown over a screen
	/// hears the back button before the screen), and stops as soon as one of them marks the event
	/// <see cref="CoreGameEvent.Consumed"/>. Subscribing, unsubscribing and publishing may happen
	/// on any thread.
	/// </summary>
	public static class CoreGameEventsManager
	{
		private class Subscription
		{
			public EventHandler Handler;
			public bool InvokeOnMainThread;
		}

		private static readonly object _lock = new object();
		private static readonly Dictionary<Type, List<Subscription>> _subscriptions = new Dictionary<Type, List<Subscription>>();

		/// <param name="invokeOnMainThread">True: a publish from another thread queues this
		/// handler's call on the player loop (CoreMainThreadActionsQueue) instead of calling it on
		/// the publishing thread.</param>
		public static void Subscribe<T>(EventHandler handler, bool invokeOnMainThread = false) where T : CoreGameEvent
		{
			Subscribe(typeof(T), handler, invokeOnMainThread);
		}

		/// <summary>
		/// Removes one subscription of this handler (the latest one, when it was subscribed more
		/// than once); a handler that is not subscribed is ignored.
		/// </summary>
		public static void Unsubscribe<T>(EventHandler handler) where T : CoreGameEvent
		{
			Unsubscribe(typeof(T), handler);
		}

		public static void Publish<T>(object sender, T e) where T : CoreGameEvent
		{
			List<Subscription> l_subscriptions;
			lock (_lock)
			{
				if (!_subscriptions.TryGetValue(e.GetType(), out var l_list) || l_list.Count == 0)
				{
					return;
				}
				// Handlers may subscribe or unsubscribe while the event is handled; those changes
				// take effect from the next publish.
				l_subscriptions = new List<Subscription>(l_list);
			}

			e.Consumed = false;
			for (int l_index = l_subscriptions.Count - 1; l_index >= 0 && !e.Consumed; l_index--)
			{
				var l_subscription = l_subscriptions[l_index];
				if (l_subscription.InvokeOnMainThread && !CoreMainThreadActionsQueue.IsMainThread)
				{
					CoreMainThreadActionsQueue.Instance.Enqueue(() => Invoke(l_subscription.Handler, sender, e));
				}
				else
				{
					Invoke(l_subscription.Handler, sender, e);
				}
			}
		}

		internal static void Subscribe(Type eventType, EventHandler handler, bool invokeOnMainThread)
		{
			lock (_lock)
			{
				if (!_subscriptions.TryGetValue(eventType, out var l_list))
				{
					l_list = new List<Subscription>();
					_subscriptions.Add(eventType, l_list);
				}
				l_list.Add(new Subscription { Handler = handler, InvokeOnMainThread = invokeOnMainThread });
			}
		}

		internal static void Unsubscribe(Type eventType, EventHandler handler)
		{
			lock (_lock)
			{
				if (!_subscriptions.TryGetValue(eventType, out var l_list))
				{
					return;
				}
				int l_index = l_list.FindLastIndex(s => s.Handler == handler);
				if (l_index >= 0)
				{
					l_list.RemoveAt(l_index);
				}
			}
		}

		/// <summary>
		/// A failing handler is logged and does not keep the event from the other handlers.
		/// </summary>
		private static void Invoke(EventHandler handler, object sender, CoreGameEvent e)
		{
			try
			{
				handler(sender, e);
			}
			catch (Exception l_exception)
			{
				CoreLogger.Log(handler.Target ?? handler.Method.DeclaringType, $"Handler {handler.Method.DeclaringType?.Name}.{handler.Method.Name} of {e.GetType().Name} failed: {l_exception}", LogLevel.Error);
			}
		}
	}
}
