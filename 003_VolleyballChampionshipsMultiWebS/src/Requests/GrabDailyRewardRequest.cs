/*
 * Request to claim a daily reward, pairing the authorization token with a reward token such as
 * DailyReward.RewardToken.
 */
namespace VolleyballChampionshipsMultiWebServiceProvider.Requests
{
    public class GrabDailyRewardRequest : ClientAuthorizationRequest
    {
        public string RewardToken { get; set; }

        public GrabDailyRewardRequest(string authorizationToken, string rewardToken) : base(authorizationToken)
        {
            RewardToken = rewardToken;
        }
    }
}
