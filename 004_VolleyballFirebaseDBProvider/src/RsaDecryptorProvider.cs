/*
 * Builds RsaDecryptor objects from a key held in a constant, returning a new instance on each
 * call.
 */
namespace VolleyballFirebaseDBProvider
{
    internal static class RsaDecryptorProvider
    {
        const string PRIVATE_KEY = @"<RSAKeyValue>PRIVATE_KEY_PLACEHOLDER</RSAKeyValue>";

        public static RsaDecryptor GetRsaDecryptor()
        {
            return new RsaDecryptor(PRIVATE_KEY);
        }
    }
}
