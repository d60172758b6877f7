/*
 * Event carrying the identifier of a canvas whose scaler match was recorded.
 */
using Core.InternalCommunication;

namespace UI
{
	public class CanvasScaledEvent : CoreGameEvent
	{
		public string CanvasId { get; }

		public CanvasScaledEvent(string canvasId)
		{
			CanvasId = canvasId;
		}
	}
}
