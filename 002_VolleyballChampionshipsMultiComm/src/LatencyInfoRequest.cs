/*
 * Wraps one integer RTT value under request identifier 33; its only serialized slot is Index 1.
 */
using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes {
	[ZeroFormattable]
	public struct LatencyInfoRequest {
		public const byte REQUEST_IDENTIFIER = 33;

		[Index(1)]
		public int RTT;

		public LatencyInfoRequest(int rtt) {
			RTT = rtt;
		}
	}
}
