/*
 * Carries one integer PauseId under request identifier 43, serialized at Index 0.
 */
using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes {
	[ZeroFormattable]
	public struct PauseReadyConfirmationRequest {
		public const byte REQUEST_IDENTIFIER = 43;

		[Index(0)]
		public int PauseId;

		public PauseReadyConfirmationRequest(int pauseId) {
			PauseId = pauseId;
		}
	}
}
