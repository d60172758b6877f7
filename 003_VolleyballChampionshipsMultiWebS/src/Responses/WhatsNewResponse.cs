/*
 * News reply: a status saying whether news exists for the client version, the news text and that
 * news' version number.
 */
namespace VolleyballChampionshipsMultiWebServiceProvider.Responses
{
    public enum WhatsNewStatus
    {
        None,
        AvailableNews,
        NotForGivenVersion
    }

    public class WhatsNewResponse
    {
        /// <summary>
        /// The properties are get-only, so Newtonsoft.Json fills them through this constructor by
        /// matching status, newsText and newsVersion to JSON names.
        /// </summary>
        public WhatsNewResponse(WhatsNewStatus status, string newsText, int newsVersion)
        {
            Status = status;
            NewsText = newsText;
            NewsVersion = newsVersion;
        }

        public WhatsNewStatus Status { get; }
        public string NewsText { get; }
        public int NewsVersion { get; }

        public static explicit operator WhatsNewStatus(WhatsNewResponse request) => request.Status;
        public static explicit operator string(WhatsNewResponse request) => request.NewsText;
    }
}
