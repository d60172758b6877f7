/*
 * Extension methods convert structs and struct arrays to ZeroFormatter bytes and back, and wrap a
 * serialized struct with a one-byte identifier as a NetworkRequest.
 */
using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes
{
    public static class ZeroFormatterSerializer
    {
        public static byte[] Serialize<T>(this T data)
            where T : struct
            => global::ZeroFormatter.ZeroFormatterSerializer.Serialize(data);

        public static byte[] SerializeArray<T>(this T[] data)
            where T : struct
            => global::ZeroFormatter.ZeroFormatterSerializer.Serialize(data);

        /// <summary>
        /// The caller must pass the same T that Serialize used, since the bytes are read using T's
        /// layout.
        /// </summary>
        public static T Deserialize<T>(this byte[] data)
            where T : struct
         => global::ZeroFormatter.ZeroFormatterSerializer.Deserialize<T>(data);

        public static T[] DeserializeArray<T>(this byte[] data)
            where T : struct
         => global::ZeroFormatter.ZeroFormatterSerializer.Deserialize< T[]>(data);

        /// <summary>
        /// Serializes request through the Serialize extension above, then passes identifier and
        /// those bytes to NetworkRequest.
        /// </summary>
        public static NetworkRequest ToRequest<T>(this T request,byte identifier)
            where T:struct
            => new NetworkRequest(identifier, request.Serialize());
    }
}
