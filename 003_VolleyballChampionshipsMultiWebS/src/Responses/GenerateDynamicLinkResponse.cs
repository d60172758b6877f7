/*
 * Reply holding one shareable link string, returned by both link-generation calls in
 * WebServiceProvider.
 */
namespace VolleyballChampionshipsMultiWebServiceProvider.Responses
{
    public struct GenerateDynamicLinkResponse
    {
        public string ShareableUrl { get; }

        public GenerateDynamicLinkResponse(string shareableUrl)
        {
            ShareableUrl = shareableUrl;
        }
    }
}
