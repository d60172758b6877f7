/*
 * Pairs a one-byte Id (0 to 255) with a byte array payload, both serialized by ZeroFormatter.
 */
using System;
using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes {
	[Serializable]
	[ZeroFormattable]
	public struct NetworkRequest {
		[Index(0)]
		public byte Id;
		[Index(1)]
		public byte[] Data;

		public NetworkRequest(byte id, byte[] data) {
			Id = id;
			Data = data;
		}
	}
}
