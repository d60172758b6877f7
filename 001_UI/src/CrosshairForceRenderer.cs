/*
 * Shows a progress indicator by swapping the sprite on a background image. Create instantiates a
 * prefab under a parent and hands the new renderer the force function it will poll. If the prefab
 * lacks this component, Create destroys the copy and returns null. After that, Update asks the
 * function for a time value each frame and maps it onto an index into the sprite array, but only
 * while the canvas is active in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrosshairForceRenderer : MonoBehaviour
{
    public GameObject ForceCanvas;
    public Image ForceBackground;
    public Sprite[] ProgressSprites;

    private CrosshairForceFunction vrcForceFunction;

    public static CrosshairForceRenderer Create(GameObject vrpPrefab, Transform vrpParent, CrosshairForceFunction vrpForceFunction)
    {
        var vrlCreated = GameObject.Instantiate(vrpPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        var vrlRenderer = vrlCreated.GetComponent<CrosshairForceRenderer>();
        if (vrlRenderer == null) {
            Destroy(vrlCreated);
            return null;
        }

        // SetParent keeps the world position by default, so the local position is reset afterwards
        // to place the object on the parent's origin.
        vrlCreated.transform.SetParent(vrpParent);
        vrlCreated.transform.localPosition = Vector3.zero;

        vrlRenderer.Init(vrpForceFunction);
        return vrlRenderer;
    }

    public void SetObjectVisibility(bool vrpVisible)
    {
        ForceCanvas.SetActive(vrpVisible);
    }

    public bool IsVisible()
    {
        // activeInHierarchy is also false when an ancestor is inactive, so hiding a parent stops
        // the sprite updates too.
        return this.ForceCanvas.activeInHierarchy;
    }

    protected void Init(CrosshairForceFunction vrpForceFunction)
    {
        vrcForceFunction = vrpForceFunction;
    }

    private void Update()
    {
        if (IsVisible() && vrcForceFunction != null)
        {
            var vrlTime = vrcForceFunction.GetTimeCalculations();
            SetSpriteIndex(GetSpriteIndexFromTime(vrlTime));
        }
    }

    private int GetSpriteIndexFromTime(float vrpTime)
    {
        if (Mathf.Approximately(vrpTime, 0f) || vrpTime < 0f)
        {
            return 0;
        }
        // The value is scaled onto the last index and rounded: with 5 sprites, 0.6 gives 4 × 0.6 =
        // 2.4, which rounds to index 2.
        var vrlLast = this.ProgressSprites.Length - 1;
        var vr_Index = (float)vrlLast * vrpTime;
        return Mathf.RoundToInt(vr_Index);
    }

    private void SetSpriteIndex(int vrpIndex)
    {
        this.ForceBackground.sprite = this.ProgressSprites[vrpIndex];
    }
}
