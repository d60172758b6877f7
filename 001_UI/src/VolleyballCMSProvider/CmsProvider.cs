using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace VolleyballCMSProvider
{
    /// <summary>
    /// Reads the inbox news from the CMS at VOLLEYBALL_CMS_URL: a GET answered with the News as JSON
    /// ({"news": [{"id", "title", "body", "media", "category": [{"name"}], "modified"}]}).
    /// </summary>
    public static class CmsProvider
    {
        public const string URL_VARIABLE = "VOLLEYBALL_CMS_URL";

        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// A failure (no address, no CMS, a bad answer) is logged and the task never completes, so the
        /// news stay unassigned and the inbox shows its failure popup: the game's player logs the
        /// worker's exception and goes on, where this process would end on it.
        /// </summary>
        public static async Task<News> GetNews()
        {
            try
            {
                string json = await Client.GetStringAsync(Environment.GetEnvironmentVariable(URL_VARIABLE)).ConfigureAwait(false);
                return JsonConvert.DeserializeObject<News>(json);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("CMS news not read: " + e.Message);
                return await new TaskCompletionSource<News>().Task.ConfigureAwait(false);
            }
        }
    }
}
