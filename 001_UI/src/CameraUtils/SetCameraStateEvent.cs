using Core.InternalCommunication;
using UnityEngine;

namespace CameraUtils
{
	/// <summary>
	/// Camera state event with selected state.
	/// </summary>
	public class SetCameraStateEvent : CoreGameEvent
	{
		/// <summary> State in which camera should be set. </summary>
		public CameraState State { get; }

		/// <summary>
		/// The state is read-only and fixed when the event is created.
		/// </summary>
		public SetCameraStateEvent(CameraState state)
		{
			State = state;
		}
	}
}
