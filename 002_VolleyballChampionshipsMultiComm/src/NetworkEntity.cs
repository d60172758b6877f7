using System;
using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes {
	/// <summary>
	/// Both sides, not suitable to inherit because internal identifier and network identifier could have different implementation
	/// </summary>
	[Serializable]
	[ZeroFormattable]
	public struct NetworkEntity {
		[Index(0)]
		public int NetworkIdentifier {
			get; set;
		}
		[Index(1)]
		public int InternalIdentifier {
			get; set;
		}

		/// <summary>
		/// Computed from NetworkIdentifier, so it is not serialized.
		/// </summary>
		[IgnoreFormat]
		public bool IsAssigned {
			// Zero or negative counts as unassigned, so default(NetworkEntity) is unassigned.
			get => NetworkIdentifier > 0;
		}

		public NetworkEntity(int networkIdentifier, int internalIdentifier) {
			NetworkIdentifier = networkIdentifier;
			InternalIdentifier = internalIdentifier;
		}
	}
}
