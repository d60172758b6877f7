using UnityEngine;

public class MoreGamesBtnController : MonoBehaviour
{
    /// <summary>
    /// X position refer to ads banner visible
    /// </summary>
    public float PositionXWithAds;

    /// <summary>
    /// X position refer to ads banner invisible
    /// </summary>
    public float PositionXWithoutAds;

    public GameObject AdsBannerContent;

    /// <summary>
    /// Called when the animation starts, so the X position is recomputed on every start.
    /// </summary>
    public void OnAnimationStart()
    {
        SetButtonPosition();
    }

    /// <summary>
    /// Set X position basing on flag
    /// </summary>
    private void SetButtonPosition()
    {
        Vector3 vrlPosition = this.transform.localPosition;
        bool vrlVisible = AdsBannerContent.gameObject.activeInHierarchy;

        // A user-closed banner counts as hidden, even while its object is still active.
        if (SceneLoader.ContainsParam("keyUserCloseAdsBanner"))
        {
            vrlVisible = false;
        }

        vrlPosition.x = vrlVisible ? PositionXWithAds : PositionXWithoutAds;
        
        this.transform.localPosition = vrlPosition;
    }
}
