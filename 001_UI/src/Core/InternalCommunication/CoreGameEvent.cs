using System;

namespace Core.InternalCommunication
{
	/// <summary>
	/// Base of the game's events. Handlers get the event as their EventArgs; a handler that sets
	/// <see cref="Consumed"/> stops the event from reaching the handlers after it.
	/// </summary>
	public abstract class CoreGameEvent : EventArgs
	{
		/// <summary>
		/// Set by a handler that has dealt with the event. Every publish starts unconsumed.
		/// </summary>
		public bool Consumed { get; set; }

		/// <summary>
		/// Publishes this event with no sender.
		/// </summary>
		public void Publish()
		{
			CoreGameEventsManager.Publish(null, this);
		}
	}
}
