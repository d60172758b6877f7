using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes {
	/// <summary>
	/// Client side.
	/// Request to server to know if touch is valid for first touch of team
	/// </summary>
	[ZeroFormattable]
	public struct TouchBeganRequest {
		/// <summary>
		/// Identifier for this request type; it must differ from every other request type's
		/// identifier.
		/// </summary>
		public const int REQUEST_IDENTIFIER = 4;
	
		[Index(0)]
		public TouchData Touch;
		[Index(1)]
		public int PlayerNetworkId;

		/// <summary>
		/// PlayerNetworkId defaults to -1 here, meaning no player id was supplied.
		/// </summary>
		public TouchBeganRequest(TouchData touchData) {
			Touch = touchData;
			PlayerNetworkId = -1;
		}

		public TouchBeganRequest(TouchData touchData, int playerNetworkId) {
			Touch = touchData;
			PlayerNetworkId = playerNetworkId;
		}
	}
}
