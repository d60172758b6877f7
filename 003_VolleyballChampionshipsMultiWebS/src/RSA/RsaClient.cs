/*
 * Holds one public key string, fixed at construction, and encrypts text with it through the base
 * RSA Encrypt, returning Base64.
 */
namespace VolleyballChampionshipsMultiWebServiceProvider.RSA
{
    public class RsaClient : RSABase
    {
        private readonly string _publicKey;

        public RsaClient(string publicKey)
        {
            _publicKey = publicKey;
        }

        public string Encrypt(string content)
        {
            return Encrypt(content, _publicKey);
        }
    }
}
