/*
 * Trail effect styles: fire, lightning, nature and touch blast.
 */
namespace Legacy.TeamsAndContenders
{
    public enum TrailEffectType
    {
        Fire,
        Lightning,
        Nature,
        TouchBlast
    }
}
