/*
 * Carries one Active flag under request identifier 44, serialized at Index 0.
 */
using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes {
	[ZeroFormattable]
	public struct PauseStartStopRequest {
		public const byte REQUEST_IDENTIFIER = 44;
		
		[Index(0)]
		public bool Active;

		public PauseStartStopRequest(bool active) {
			Active = active;
		}
	}
}
