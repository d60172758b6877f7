using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Core.DI;
using VolleyballChampionshipsMultiWebServiceProvider;
using VolleyballChampionshipsMultiWebServiceProvider.Requests;
using VolleyballChampionshipsMultiWebServiceProvider.Responses;

namespace VolleyballCMSProvider
{
    /// <summary>
    /// Reads the inbox news from the game's web service (its what's-new answer), one message per
    /// language.
    /// </summary>
    public static class CmsProvider
    {
        /// <summary>
        /// Asks for every news since version 0 in each language; a language without news, or whose
        /// request fails, adds no message. The service sends no date, so a message carries the time
        /// it was fetched.
        /// </summary>
        public static async Task<News> GetNews()
        {
            WebServiceProvider webServiceProvider = God.PrayFor<WebServiceProvider>();
            List<New> news = new List<New>();

            foreach (Language language in Enum.GetValues(typeof(Language)))
            {
                WebServiceResponse<WhatsNewResponse> response;
                try
                {
                    response = await webServiceProvider.GetsNews(new GetWhatsNewRequest(0, language)).ConfigureAwait(false);
                }
                catch (Exception)
                {
                    continue;
                }

                if (response.IsSuccessful && response.Value.Status == WhatsNewStatus.AvailableNews)
                {
                    news.Add(new New
                    {
                        id = response.Value.NewsVersion,
                        title = string.Empty,
                        body = response.Value.NewsText,
                        media = string.Empty,
                        category = new[] {new Category {name = language.ToString()}},
                        modified = DateTime.Now
                    });
                }
            }

            return new News {news = news.ToArray()};
        }
    }
}
