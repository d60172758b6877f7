using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes {
	/// <summary>
	/// Client side.
	/// Request to server to leave match
	/// </summary>
	[ZeroFormattable]
	public struct PlayerLeaveMatchRequest {
		/// <summary>
		/// Request identifiers must stay unique across all request types.
		/// </summary>
		public const int REQUEST_IDENTIFIER = 8;
		
		[Index(0)]
		public MatchPlayerEntity Entity;

		public PlayerLeaveMatchRequest(MatchPlayerEntity entity) {
			Entity = entity;
		}
	}
}
