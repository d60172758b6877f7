/*
 * Login reply: the FirstLoginToday and LoggedInRow values, the user profile and a list of daily
 * rewards.
 */
using System.Collections.Generic;
using VolleyballChampionshipsMultiWebServiceProvider.Types;

namespace VolleyballChampionshipsMultiWebServiceProvider.Responses
{
    public class LoginResponse
    {
        public bool FirstLoginToday;
        public int LoggedInRow;
        public UserInfo UserInfo;
        public List<DailyReward> DailyRewards;

        public LoginResponse(bool firstLoginToday, int loggedInRow, UserInfo userInfo, List<DailyReward> dailyRewards)
        {
            FirstLoginToday = firstLoginToday;
            LoggedInRow = loggedInRow;
            UserInfo = userInfo;
            DailyRewards = dailyRewards;
        }

        /// <summary>
        /// Newtonsoft.Json prefers this public parameterless constructor, then sets the public
        /// fields by name.
        /// </summary>
        public LoginResponse()
        {
        }
    }
}
