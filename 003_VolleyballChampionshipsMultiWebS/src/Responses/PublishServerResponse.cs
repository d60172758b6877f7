/*
 * Empty reply type; only the response code of a publish call is used.
 */
namespace VolleyballChampionshipsMultiWebServiceProvider.Responses
{
    public class PublishServerResponse
    {
        public PublishServerResponse()
        {
        }
    }
}
