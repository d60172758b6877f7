/*
 * Reply carrying a player's numeric internal id, filled by JSON deserialization.
 */
namespace VolleyballChampionshipsMultiWebServiceProvider.Responses
{
    public class GetPlayerInternalIdResponse
    {
        public int Id { get; set; }
    }
}
