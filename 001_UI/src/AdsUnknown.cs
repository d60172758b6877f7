/*
 * Key provider whose getters return fixed marker strings instead of identifiers; only the video
 * getter returns a different marker.
 */
using UnityEngine;

internal class AdsUnknown : I_AdsKeyProvider {

    public string getAdMobBannerId() {
        return "unused";
    }

    public string getAdMobGameId() {
        return "unused";
    }

    public string getAdMobVideoId() {
        return "unexpected_platform";
    }

    public string getUnitAdsGameId() {
        return "unused";
    }

}
