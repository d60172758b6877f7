/*
 * Places the button horizontally according to whether the ads banner is shown, recalculated each
 * time OnAnimationStart is called.
 */
using UnityEngine;

namespace UI.MainMenu
{
    public class MoreGamesButtonController : MonoBehaviour
    {
        [SerializeField]
        private float _positionXWithAds;
        [SerializeField]
        private float _positionXWithoutAds;
        [SerializeField]
        private GameObject _adsBannerContent;
        
        public void OnAnimationStart()
        {
            SetButtonPosition();
        }

        void SetButtonPosition()
        {
            var thisPosition = transform.localPosition;
            var hasAds = _adsBannerContent.gameObject.activeInHierarchy;
            // A scene parameter marking the banner as closed by the user counts as no ads, even
            // while the banner object is still active.
            if (CoreSceneManager.ContainsParam("userCloseAdsBanner"))
            {
                hasAds = false;
            }
            thisPosition.x = hasAds ? _positionXWithAds : _positionXWithoutAds;
            transform.localPosition = thisPosition;
        }
    }
}
