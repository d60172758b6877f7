/*
 * Fetches a how-to text by language key and caches it in a static property shared by every caller;
 * the last fetch to finish sets the value.
 */
using System.Threading.Tasks;
using VolleyballFirebaseDBProvider;

namespace UI.Bonuses {
    public static class HowToTextHolder {
        public static string HowToText { get; private set; }

        public static async Task<string> Retrieve(HowToKey languageKey) {
            string text = await new FirebaseProvider(8000).GetHowToText(languageKey).ConfigureAwait(false);

            // Each "[n]" marker becomes a line break, and a null result is stored as "Unknown"
            // rather than null.
            HowToText = text?.Replace("[n]", "\n") ?? "Unknown";
            return HowToText;
        }

        public static async Task RetrieveAsync(HowToKey languageKey) {
            // Same fetch as Retrieve, but it only stores the text without returning it.
            string text = await new FirebaseProvider(8000).GetHowToText(languageKey).ConfigureAwait(false);

            HowToText = text?.Replace("[n]", "\n") ?? "Unknown";
        }
    }
}
