/*
 * Item categories; member names are lowercase, and Item's string constructors parse against them.
 */
namespace VolleyballChampionshipsMultiWebServiceProvider.Types
{
    public enum ItemCategory
    {
        stadium,
        team,
        ball,
        effect
    }
}
