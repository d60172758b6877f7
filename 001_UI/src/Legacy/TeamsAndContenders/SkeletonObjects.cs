/*
 * Swaps a Spine skeleton's data asset and skin according to a skeleton type, then reinitializes
 * it.
 */
using Spine.Unity;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class SkeletonObjects : MonoBehaviour
    {
        [SerializeField] private SkeletonDataAsset _manSkeleton;
        [SerializeField] private SkeletonDataAsset _womanSkeleton;
        
        public bool SetSkeletonFromEnum(SkeletonAnimation skeleton, En_PlayerSkieletonType skeletonType, string skinName)
        {
            // The default skin on the male skeleton needs no change; false tells the caller
            // nothing was reloaded.
            if (skeletonType == En_PlayerSkieletonType.MAN_DEFAULT && string.Equals("default", skinName))
            {
                return false;
            }
            // Any type other than the two handled keeps its current data asset but still gets the
            // new skin.
            switch (skeletonType)
            {
                case En_PlayerSkieletonType.MAN_DEFAULT:
                    skeleton.skeletonDataAsset = _manSkeleton;
                    break;
                case En_PlayerSkieletonType.WOMAN_1:
                    skeleton.skeletonDataAsset = _womanSkeleton;
                    break;
            }
            skeleton.initialSkinName = skinName;
            // reloads skeleton with new skeletonData and skinName (from above).
            skeleton.Initialize(true);

            return true;
        }
    }
}
