/*
 * An event carrying a base orthographic camera size; the stadium path code publishes it with 10.
 */
using Core.InternalCommunication;

namespace CameraUtils
{
	public class SetBaseOrtographicSizeForOver2RationEvent : CoreGameEvent
	{
		public float Size { get; }

		public SetBaseOrtographicSizeForOver2RationEvent(float size)
		{
			Size = size;
		}
	}
}
