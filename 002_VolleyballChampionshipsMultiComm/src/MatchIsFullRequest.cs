using System;
using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes {
	/// <summary>
	/// Client side.
	/// Request for even a match is full
	/// </summary>
	[Serializable]
	[ZeroFormattable]
	public struct MatchIsFullRequest {
		/// <summary>
		/// Must stay unique among request identifiers, or messages become indistinguishable.
		/// </summary>
		public const byte REQUEST_IDENTIFIER = 2;
	
		[Index(0)]
		public MatchEntity Match;

		public MatchIsFullRequest(MatchEntity match) {
			Match = match;
		}
	}
}
