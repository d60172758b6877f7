/*
 * Outcome of one web call: a status code and, on success, the deserialized value. Value stays
 * default(T) when only a code is given.
 */
namespace VolleyballChampionshipsMultiWebServiceProvider
{
    public class WebServiceResponse<T>
    {
        public int ResponseCode { get; }

        public T Value { get; }

        public WebServiceResponse(T value)
        {
            ResponseCode = 200;
            Value = value;
        }

        public WebServiceResponse(T value, int responseCode)
        {
            ResponseCode = responseCode;
            Value = value;
        }

        public WebServiceResponse(int responseCode)
        {
            ResponseCode = responseCode;
        }

        /// <summary>
        /// Only exactly 200 counts, so a response built with code 201 is not successful.
        /// </summary>
        public bool IsSuccessful => ResponseCode == 200;

    }
}
