/*
 * Decrypts content with a private key fixed at construction, passing each call to the inherited
 * RSABase Decrypt overload.
 */
using VolleyballChampionshipsMultiWebServiceProvider.RSA;

namespace VolleyballFirebaseDBProvider
{
    internal class RsaDecryptor : RSABase
    {
        /// <summary>
        /// Set once by the constructor and reused by every Decrypt call.
        /// </summary>
        private readonly string _privateKey;

        public RsaDecryptor(string privateKey)
        {
            _privateKey = privateKey;
        }

        public string Decrypt(string content)
        {
            return base.Decrypt(content, _privateKey);
        }
    }
}
