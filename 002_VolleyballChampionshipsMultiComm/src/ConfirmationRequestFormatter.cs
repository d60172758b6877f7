/*
 * Converts a ConfirmationRequest to and from bytes as State, AuthorizationToken, UdpPort,
 * ClientNetworkId, TeamId and Nickname, in that order. The two string members make the encoded
 * size depend on their contents, so no fixed length is declared. The constructor takes each
 * member's default formatter from the type resolver; Serialize and Deserialize then walk them in
 * the same order with a running offset.
 */
namespace VolleyballChampionshipsMultiCommonTypes
{
    // ZeroFormatter Extension
    public class ConfirmationRequestFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.ConfirmationRequest> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// The field declarations are not in numeric order, but only the calls in Serialize and
        /// Deserialize decide the wire order, so moving these lines changes nothing.
        /// </summary>
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.ConfirmationRequest.ConformationState> formatter0;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, int> formatter2;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, int> formatter3;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, int> formatter4;
        /// <summary>
        /// formatter1 and formatter5 handle the two strings, AuthorizationToken and Nickname.
        /// </summary>
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, string> formatter1;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, string> formatter5;
        /// <summary>
        /// True only when all six member formatters report true.
        /// </summary>
        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker && formatter3.NoUseDirtyTracker && formatter4.NoUseDirtyTracker && formatter5.NoUseDirtyTracker; } }

        public ConfirmationRequestFormatter()
        {
            // Assignments here run in numeric order; each readonly field must be set here or it
            // stays null.
            this.formatter0 = ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.ConfirmationRequest.ConformationState>.Default;
            this.formatter1 = ZeroFormatter.Formatters.Formatter<TTypeResolver, string>.Default;
            this.formatter2 = ZeroFormatter.Formatters.Formatter<TTypeResolver, int>.Default;
            this.formatter3 = ZeroFormatter.Formatters.Formatter<TTypeResolver, int>.Default;
            this.formatter4 = ZeroFormatter.Formatters.Formatter<TTypeResolver, int>.Default;
            this.formatter5 = ZeroFormatter.Formatters.Formatter<TTypeResolver, string>.Default;
        }

        public override int? GetLength()
        {
            // Returns null because the two strings make the length vary from value to value.
            return null;
        }

        /// <summary>
        /// bytes is a ref parameter, so a member formatter can replace it with a larger array when
        /// a string does not fit.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, VolleyballChampionshipsMultiCommonTypes.ConfirmationRequest value)
        {
            // The return value is the total from this start, including whatever each string took.
            var startOffset = offset;
            offset += this.formatter0.Serialize(ref bytes, offset, value.State);
            // The token's size moves every later member, so UdpPort's position depends on the
            // token's length.
            offset += this.formatter1.Serialize(ref bytes, offset, value.AuthorizationToken);
            offset += this.formatter2.Serialize(ref bytes, offset, value.UdpPort);
            offset += this.formatter3.Serialize(ref bytes, offset, value.ClientNetworkId);
            offset += this.formatter4.Serialize(ref bytes, offset, value.TeamId);
            offset += this.formatter5.Serialize(ref bytes, offset, value.Nickname);
            return offset - startOffset;
        }

        public override VolleyballChampionshipsMultiCommonTypes.ConfirmationRequest Deserialize(ref byte[] bytes, int offset, ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            // byteSize sums the six member sizes so the caller can find the next value.
            byteSize = 0;

            VolleyballChampionshipsMultiCommonTypes.ConfirmationRequest.ConformationState __State__ = default(VolleyballChampionshipsMultiCommonTypes.ConfirmationRequest.ConformationState); int __State__Size;
            __State__ = this.formatter0.Deserialize(ref bytes, offset, tracker, out __State__Size); offset += __State__Size; byteSize += __State__Size;
            string __AuthorizationToken__ = default(string); int __AuthorizationToken__Size;
            // Each string formatter reports its own size, which is how UdpPort is found after a
            // string of any length.
            __AuthorizationToken__ = this.formatter1.Deserialize(ref bytes, offset, tracker, out __AuthorizationToken__Size); offset += __AuthorizationToken__Size; byteSize += __AuthorizationToken__Size;
            int __UdpPort__ = default(int); int __UdpPort__Size;
            __UdpPort__ = this.formatter2.Deserialize(ref bytes, offset, tracker, out __UdpPort__Size); offset += __UdpPort__Size; byteSize += __UdpPort__Size;
            int __ClientNetworkId__ = default(int); int __ClientNetworkId__Size;
            __ClientNetworkId__ = this.formatter3.Deserialize(ref bytes, offset, tracker, out __ClientNetworkId__Size); offset += __ClientNetworkId__Size; byteSize += __ClientNetworkId__Size;
            int __TeamId__ = default(int); int __TeamId__Size;
            __TeamId__ = this.formatter4.Deserialize(ref bytes, offset, tracker, out __TeamId__Size); offset += __TeamId__Size; byteSize += __TeamId__Size;
            string __Nickname__ = default(string); int __Nickname__Size;
            __Nickname__ = this.formatter5.Deserialize(ref bytes, offset, tracker, out __Nickname__Size); offset += __Nickname__Size; byteSize += __Nickname__Size;

            // Values are passed in read order, matching the constructor's parameter order.
            return new VolleyballChampionshipsMultiCommonTypes.ConfirmationRequest(__State__, __AuthorizationToken__, __UdpPort__, __ClientNetworkId__, __TeamId__, __Nickname__);
        }
    }

}

#pragma warning restore 168, 219, 414
