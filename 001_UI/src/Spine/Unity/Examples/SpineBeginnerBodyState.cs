/*
 * Three body states with explicit values: Idle 0, Running 1, Jumping 2.
 */
using Spine.Unity;

namespace Spine.Unity.Examples {
	public enum SpineBeginnerBodyState {
		Idle = 0, Running = 1, Jumping = 2
	}
}
