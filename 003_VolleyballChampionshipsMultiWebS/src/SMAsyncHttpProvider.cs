/*
 * Base for the service client: sends GET or JSON POST requests to the base URL joined with a
 * relative path and wraps the outcome in WebServiceResponse. Each call creates its own HttpClient
 * and a timer-based cancellation. On success it reads the body and deserializes it with
 * Newtonsoft.Json. On failure it keeps only a status code from ToWebServiceResponse. Subclasses
 * supply the paths and type arguments.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace VolleyballChampionshipsMultiWebServiceProvider
{
    public abstract class SMAsyncHttpProvider
    {
        /// <summary>
        /// Milliseconds after which each request's cancellation token fires.
        /// </summary>
        private readonly int _requestsTimeout;
        /// <summary>
        /// Joined to paths by plain concatenation, so it needs its trailing slash; a base ending in
        /// '/' plus "game/servers" gives a full path ending in "/game/servers".
        /// </summary>
        private readonly string _webServiceUrl;

        protected SMAsyncHttpProvider(string webServiceUrl, int requestsTimeout)
        {
            _requestsTimeout = requestsTimeout;
            _webServiceUrl = webServiceUrl;
        }

        protected async Task<WebServiceResponse<T>> GetAsync<T>(string url)
        {
            using (var client = new HttpClient())
            {
                // When the timeout elapses, the pending call throws an OperationCanceledException
                // to the caller instead of returning a response code.
                var cancel = new CancellationTokenSource(_requestsTimeout);
                using (HttpResponseMessage response = await client.GetAsync(_webServiceUrl + url, cancel.Token).ConfigureAwait(false))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        using (HttpContent content = response.Content)
                        {
                            string result = await content.ReadAsStringAsync().ConfigureAwait(false);
                            // Any 2xx status counts as success here and is reported as 200 with
                            // the deserialized value.
                            return new WebServiceResponse<T>(JsonConvert.DeserializeObject<T>(result));
                        }
                    }

                    response.Content?.Dispose();
                    return ToWebServiceResponse<T>(response);
                }
            }
        }

        /// <summary>
        /// Works like GetAsync but returns the raw body text without JSON parsing, which suits
        /// non-JSON payloads such as the XML public key.
        /// </summary>
        protected async Task<WebServiceResponse<string>> GetAsyncString(string url)
        {
            using (var client = new HttpClient())
            {
                var cancel = new CancellationTokenSource(_requestsTimeout);
                using (HttpResponseMessage response = await client.GetAsync(_webServiceUrl + url, cancel.Token).ConfigureAwait(false))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        using (HttpContent content = response.Content)
                        {
                            string result = await content.ReadAsStringAsync().ConfigureAwait(false);
                            return new WebServiceResponse<string>(result);
                        }
                    }

                    response.Content?.Dispose();
                    return ToWebServiceResponse<string>(response);
                }
            }
        }

        protected async Task<WebServiceResponse<T>> PostAsync<T, B>(string url, B body)
        {
            using (var client = new HttpClient())
            {
                // The body is serialized to JSON and sent as UTF-8 with content type
                // application/json; a bare value such as an int becomes a JSON number.
                var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                var cancel = new CancellationTokenSource(_requestsTimeout);
                using (HttpResponseMessage response = await client.PostAsync(_webServiceUrl + url, content, cancel.Token))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        using (HttpContent responseContent = response.Content)
                        {
                            string result = await responseContent.ReadAsStringAsync().ConfigureAwait(false);
                            return new WebServiceResponse<T>(JsonConvert.DeserializeObject<T>(result));
                        }
                    }

                    response.Content?.Dispose();
                    return ToWebServiceResponse<T>(response);
                }
            }
        }

        /// <summary>
        /// Only 400 keeps its code; every other unsuccessful status, for example 401 or 500, is
        /// reported as 404.
        /// </summary>
        private WebServiceResponse<T> ToWebServiceResponse<T>(HttpResponseMessage message)
        {
            switch (message.StatusCode)
            {
                case HttpStatusCode.BadRequest: return new WebServiceResponse<T>(400);
                default: return new WebServiceResponse<T>(404);
            }
        }
    }

}
