/*
 * Kinds of login that LoginRequest carries to the login endpoint.
 */
namespace VolleyballChampionshipsMultiWebServiceProvider.Types
{
    public enum LoginType
    {
        G,
        I,
        F,
        C,
        Firebase
    }
}
