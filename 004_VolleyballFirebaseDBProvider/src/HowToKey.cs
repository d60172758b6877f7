/*
 * Four enumeration values, implicitly numbered zero through three in declaration order.
 */
namespace VolleyballFirebaseDBProvider
{
    public enum HowToKey
    {
        PL,
        EN,
        RedeemEnglish,
        RedeemGerman
    }
}
