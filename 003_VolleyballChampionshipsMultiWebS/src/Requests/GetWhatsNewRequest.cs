/*
 * Request for release news, naming the client version and the language wanted for the news text.
 */
namespace VolleyballChampionshipsMultiWebServiceProvider.Requests
{

    public enum Language
    {
        PL,
        EN
    }

    public class GetWhatsNewRequest
    {
        public int ClientVersion { get; }
        public Language Language { get; }

        public GetWhatsNewRequest(int clientVersion, Language language)
        {
            ClientVersion = clientVersion;
            Language = language;
        }

        /// <summary>
        /// Explicit casts read single fields, for example (int)request gives ClientVersion; a null
        /// request throws NullReferenceException.
        /// </summary>
        public static explicit operator int(GetWhatsNewRequest request) => request.ClientVersion;
        public static explicit operator Language(GetWhatsNewRequest request) => request.Language;
    }
}
