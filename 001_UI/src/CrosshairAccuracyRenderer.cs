/*
 * Draws a crosshair accuracy sprite. Create instantiates the prefab, destroys it and returns null
 * if the prefab lacks this component, parents it at the local origin, and sets the start and end
 * colours. While visible, Update reads the current values from the function each frame, applies
 * the scale evenly on all three axes and blends the colour by the time value.
 */
using UnityEngine;

public class CrosshairAccuracyRenderer : MonoBehaviour
{
    public GameObject AccuracyObj;
    public SpriteRenderer AccuracySprite;
    public Transform AccuracyScaleTransform;

    public Color Pr_StartingColor { get; internal set; }
    public Color Pr_EndingColor { get; internal set; }
    public Color Pr_CurrentColor { get { return AccuracySprite.color; } }
    public float Pr_CurrrentLifeTime { get; internal set; }

    private CrosshairAccuracyFunction vrcAccuracyFunction;

    public static CrosshairAccuracyRenderer Create(GameObject vrpPrefab, Transform vrpParent, CrosshairAccuracyFunction vrpFunction,
        Color vrpStartingColor, Color vrpEndingColor)
    {
        GameObject vrlObj = Instantiate(vrpPrefab, Vector3.zero, Quaternion.identity);

        var vrlRenderer = vrlObj.GetComponent<CrosshairAccuracyRenderer>();
        if (vrlRenderer == null)
        {
            // A prefab without this component is discarded, so callers must handle a null result.
            Destroy(vrlObj);
            return null;
        }

        vrlObj.transform.SetParent(vrpParent);
        vrlObj.transform.localPosition = Vector3.zero;

        vrlRenderer.Init(vrpFunction, vrpStartingColor, vrpEndingColor);
        return vrlRenderer;
    }

    protected void Init(CrosshairAccuracyFunction vrpFunction, Color vrpStartingColor, Color vrpEndingColor)
    {
        vrcAccuracyFunction = vrpFunction;
        Pr_StartingColor = vrpStartingColor;
        Pr_EndingColor = vrpEndingColor;
        SetColor(Pr_StartingColor);
    }

    public void SetObjectVisibility(bool vrpVisible)
    {
        AccuracyObj.SetActive(vrpVisible);
        if (vrpVisible)
        {
            // Showing the object resets the lifetime; hiding it leaves the lifetime as it is.
            Pr_CurrrentLifeTime = 0f;
        }
    }

    public bool IsVisible()
    {
        // activeInHierarchy is false when a parent is inactive too, and Update then does nothing.
        return AccuracyObj.activeInHierarchy;
    }

    //functionality
    void Update()
    {
        if (vrcAccuracyFunction == null)
            return;

        if (!IsVisible())
            return;

        var vrlCurrentValues = vrcAccuracyFunction.GetCurrentValues();
        if (vrlCurrentValues == null)
            return;

        // The lifetime grows only on frames that are visible and have values.
        Pr_CurrrentLifeTime += Time.deltaTime;

        //scale
        AccuracyScaleTransform.localScale = new Vector3(vrlCurrentValues.Pr_ValueScale, vrlCurrentValues.Pr_ValueScale,
            vrlCurrentValues.Pr_ValueScale);
        // Color.Lerp clamps its factor, so time values above 1 keep the ending colour.
        SetColor(Color.Lerp(Pr_StartingColor, Pr_EndingColor, vrlCurrentValues.Pr_TimeCalculations));
    }

    void SetColor(Color vrpColor)
    {
        AccuracySprite.color = vrpColor;
    }
}
