/*
 * Purchase request body: the caller's authorization token plus the id of the item to buy, posted
 * as JSON.
 */
namespace VolleyballChampionshipsMultiWebServiceProvider.Requests
{
    public class BuyItemRequest : ClientAuthorizationRequest
    {
        public int ItemId;

        public BuyItemRequest(string authorizationToken, int itemId) : base(authorizationToken)
        {
            ItemId = itemId;
        }
    }
}
