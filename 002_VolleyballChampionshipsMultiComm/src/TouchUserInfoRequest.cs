/*
 * Pairs a position with an integer TeamId under request identifier 12, serialized as Index 0 and
 * Index 1 in that order.
 */
using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes {
	[ZeroFormattable]
	public struct TouchUserInfoRequest {
		public const byte REQUEST_IDENTIFIER = 12;

		[Index(0)]
		public SerializableVector3 Position;
		[Index(1)]
		public int TeamId;

		public TouchUserInfoRequest(SerializableVector3 position, int teamId) {
			Position = position;
			TeamId = teamId;
		}
	}
}
