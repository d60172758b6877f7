using System;

namespace Core.Attributes
{
	/// <summary>
	/// Marks a method <c>(object sender, EventArgs arg)</c> that is subscribed to the event
	/// <see cref="EventType"/> while its owner lives: from Awake to OnDestroy for a CoreBehaviour,
	/// between <see cref="Core.DI.RuntimeDependencyProvider.SubscribeMyEventHandlers"/> and
	/// <see cref="Core.DI.RuntimeDependencyProvider.UnSubscribeMyEventHandlers"/> for other objects.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class CoreRegisterEventHandlerAttribute : Attribute
	{
		public Type EventType { get; }

		/// <summary>
		/// True: when the event is published on another thread, the call of this handler is
		/// queued on the player loop (CoreMainThreadActionsQueue) instead of being made on the
		/// publishing thread. False: the handler is called at once, on the publishing thread.
		/// </summary>
		public bool InvokeOnMainThread { get; }

		public CoreRegisterEventHandlerAttribute(Type eventType, bool invokeOnMainThread = false)
		{
			EventType = eventType;
			InvokeOnMainThread = invokeOnMainThread;
		}
	}
}
