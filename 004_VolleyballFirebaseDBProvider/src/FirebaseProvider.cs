using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VolleyballChampionshipsMultiWebServiceProvider;

namespace VolleyballFirebaseDBProvider
{
    /// <summary>
    /// Reads the game's records from the Firebase Realtime Database over its REST interface
    /// (GET &lt;database&gt;/&lt;path&gt;.json). The database address comes from the
    /// VOLLEYBALL_FIREBASE_URL environment variable; without it there is no database to ask, and
    /// every read takes the failure path.
    /// </summary>
    public class FirebaseProvider : SMAsyncHttpProvider
    {
        public const string DATABASE_URL_VARIABLE = "VOLLEYBALL_FIREBASE_URL";

        private const string HOW_TO_PATH = "how_to/{0}.json";
        private const string BONUS_KEYS_PATH = "bonus_keys.json";

        private readonly bool _hasDatabase;

        public FirebaseProvider(int requestsTimeout) : base(GetDatabaseUrl(), requestsTimeout)
        {
            _hasDatabase = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable(DATABASE_URL_VARIABLE));
        }

        private static string GetDatabaseUrl()
        {
            string url = Environment.GetEnvironmentVariable(DATABASE_URL_VARIABLE) ?? string.Empty;
            return url.Length == 0 || url.EndsWith("/") ? url : url + "/";
        }

        /// <summary>
        /// The how-to text stored under the key, or null when it cannot be read.
        /// </summary>
        public async Task<string> GetHowToText(HowToKey key)
        {
            if (!_hasDatabase)
            {
                return null;
            }

            try
            {
                WebServiceResponse<Record> response = await GetAsync<Record>(string.Format(HOW_TO_PATH, key)).ConfigureAwait(false);
                return response.IsSuccessful ? response.Value?.Value : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The stars a bonus key gives. The database holds each key encrypted (Record.Key) with its
        /// stars (Record.Value); a key is matched by decrypting the stored ones. 0 when the key is
        /// unknown or nothing can be read or decrypted.
        /// </summary>
        public async Task<int> GetStarsEncryptedKey(string bonusKey)
        {
            if (!_hasDatabase || string.IsNullOrEmpty(bonusKey))
            {
                return 0;
            }

            try
            {
                WebServiceResponse<List<Record>> response = await GetAsync<List<Record>>(BONUS_KEYS_PATH).ConfigureAwait(false);
                if (!response.IsSuccessful || response.Value == null)
                {
                    return 0;
                }

                RsaDecryptor decryptor = RsaDecryptorProvider.GetRsaDecryptor();
                foreach (Record record in response.Value)
                {
                    if (record != null && decryptor.Decrypt(record.Key) == bonusKey)
                    {
                        return int.TryParse(record.Value, out int stars) ? stars : 0;
                    }
                }
            }
            catch (Exception)
            {
                // A record that cannot be decrypted (or a failed read) redeems nothing.
            }
            return 0;
        }
    }
}
