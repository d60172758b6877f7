using System;
using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes {
	/// <summary>
	/// Client side.
	/// Request for match has started to all positions
	/// </summary>
	[Serializable]
	[ZeroFormattable]
	public struct MatchStartingRequest {
		/// <summary>
		/// Declared as int, but it must fit a byte to be sent as NetworkRequest.Id.
		/// </summary>
		public const int REQUEST_IDENTIFIER = 9;
	
		[Index(0)]
		public MatchEntity Match;

		public MatchStartingRequest(MatchEntity match) {
			Match = match;
		}
	}
}
