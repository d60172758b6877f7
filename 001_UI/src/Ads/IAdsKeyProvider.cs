/*
 * Supplies the string identifiers used to set up ad services.
 */
namespace Ads
{
    public interface IAdsKeyProvider
    {
        string AdMobGameId { get; }
        string UnitAdsGameId { get; }
        string AdMobVideoId { get; }
        string AdMobBannerId { get; }
    }
}
