/*
 * A crosshair marker component that follows a CrosshairController. Create spawns it from a prefab
 * at the prefab's height, and Init subscribes to the controller's state changes. When the
 * controller starts, it builds one accuracy renderer if the controller has an accuracy function,
 * and shows it while that function is working; a stop only updates visibility. Each frame it
 * destroys itself once the accuracy renderer has lived longer than a positive Pr_MaxLifeTime.
 * DestroyNow raises Ev_Destroyed and unhooks from the controller before removing the object.
 */
using UnityEngine;

public class CrosshairRendererBase : EventsBase
{
    #region public variables
    public GameObject PrefabAccuracy;
    #endregion

    #region properties

    public Color Pr_StartColor { get; internal set; }
    public Color Pr_EndColor { get; internal set; }
    public float Pr_MaxLifeTime { get; internal set; }

    #endregion

    public delegate void OnCrosshairRenderControllerDestroyed(CrosshairRendererBase vrpScript);
    public event OnCrosshairRenderControllerDestroyed Ev_Destroyed;

    public CrosshairController Pr_CrosshairController { get; internal set; }
    /// <summary>
    /// Reads the accuracy renderer, so one must have been created first.
    /// </summary>
    public Color Pr_CurrentColor
    {
        get
        {
            return vrcAccuracyRenderer.Pr_CurrentColor;
        }
    }

    #region protected variables
    protected CrosshairAccuracyRenderer vrcAccuracyRenderer;
    #endregion

    #region protected functions

    protected void SetAccuracyRendererVisibility(bool vrpVisible)
    {
        if (vrcAccuracyRenderer != null)
        {
            vrcAccuracyRenderer.SetObjectVisibility(vrpVisible);
        }
    }

    /// <summary>
    /// Creates at most one accuracy renderer, and only when the controller has an accuracy
    /// function; Pr_CrosshairController must be set.
    /// </summary>
    protected void CreateAccuracyRenderer()
    {
        if (Pr_CrosshairController.Pr_AccuracyFunction != null && vrcAccuracyRenderer == null)
        {
            vrcAccuracyRenderer = CrosshairAccuracyRenderer.Create(PrefabAccuracy, transform, Pr_CrosshairController.Pr_AccuracyFunction, Pr_StartColor, Pr_EndColor);
        }
    }

    #endregion

    #region public functions

    public static CrosshairRendererBase Create(GameObject vrpPrefab, CrosshairController vrpController, Color vrpStartColor, Color vrpEndColor,
        Vector3 vrpPosition, float vrpMaxLifeTime)
    {
        Vector3 posY = vrpPosition;
        // Only x and z come from vrpPosition; the height is the prefab's.
        posY.y = vrpPrefab.transform.position.y;

        GameObject newObj = (GameObject)Instantiate(vrpPrefab, posY, Quaternion.identity);
        CrosshairRendererBase newController = newObj.GetComponent<CrosshairRendererBase>();

        // A prefab without this component is destroyed, and the call yields null.
        if (newController == null)
        {
            Destroy(newObj);
            return null;
        }

        newController.Init(vrpController, vrpStartColor, vrpEndColor, vrpMaxLifeTime, true);

        return newController;
    }

    /// <summary>
    /// A vrpMaxLifeTime of zero or below, such as the default -1, disables the lifetime check in
    /// OnUpdate. DestroyNow removes the subscription made here.
    /// </summary>
    public void Init(CrosshairController vrpController, Color vrpStartColor, Color vrpEndColor, float vrpMaxLifeTime = -1, bool vrpCreateRenderers = false)
    {
        Pr_CrosshairController = vrpController;
        Pr_CrosshairController.Ev_StateChanged += OnCrosshairStateChanged;
        Pr_StartColor = vrpStartColor;
        Pr_EndColor = vrpEndColor;
        Pr_MaxLifeTime = vrpMaxLifeTime;
        if (vrpCreateRenderers)
        {
            CreateRenderers();
        }
    }

    #endregion

    #region private functions

    #region event functions

    /// <summary>
    /// A start builds the renderer if it is missing and sets visibility; a stop only shows or hides
    /// it.
    /// </summary>
    protected virtual void OnCrosshairStateChanged(CrosshairController vrpController, bool vrpStarted)
    {
        if (vrpStarted)
        {
            CreateRenderers();
        }
        else
        {
            SetVisibleRenderers();
        }
    }

    #endregion

    #region virtual functions
    protected virtual void CreateRenderers()
    {
        if (Pr_CrosshairController == null)
        {
            return;
        }

        CreateAccuracyRenderer();

        SetVisibleRenderers();
    }

    /// <summary>
    /// The accuracy renderer is visible only while the controller's accuracy function exists and is
    /// working.
    /// </summary>
    protected virtual void SetVisibleRenderers()
    {
        if (Pr_CrosshairController == null)
        {
            return;
        }

        if (Pr_CrosshairController.Pr_AccuracyFunction != null)
        {
            SetAccuracyRendererVisibility(Pr_CrosshairController.Pr_AccuracyFunction.Pr_Working);
        }
        else
        {
            SetAccuracyRendererVisibility(false);
        }
    }
    #endregion

    /// <summary>
    /// Follows the target on x and z but keeps this object's height.
    /// </summary>
    protected void OnTargetUpdated(Vector3 vrpTarget)
    {
        transform.position = new Vector3(vrpTarget.x, transform.position.y, vrpTarget.z);
    }
    #region monobehaviour functions

    void Update()
    {
        OnUpdate();
    }

    protected virtual void OnUpdate()
    {
        if (Pr_MaxLifeTime > 0 && vrcAccuracyRenderer != null && vrcAccuracyRenderer.Pr_CurrrentLifeTime > Pr_MaxLifeTime)
        {
            DestroyNow();
        }
    }

    #endregion

    private void InvokeEventDestroy()
    {
        if (Ev_Destroyed != null)
        {
            Ev_Destroyed(this);
        }
    }

    /// <summary>
    /// The event fires first, while the object is still intact. Unsubscribing stops the controller
    /// from calling back into a destroyed object.
    /// </summary>
    public virtual void DestroyNow()
    {
        InvokeEventDestroy();
        if (vrcAccuracyRenderer != null)
        {
            Destroy(vrcAccuracyRenderer);
            vrcAccuracyRenderer = null;
        }
        if (Pr_CrosshairController != null)
        {
            Pr_CrosshairController.Ev_StateChanged -= OnCrosshairStateChanged;
            Pr_CrosshairController = null;
        }
        Destroy(gameObject);
    }
    #endregion
}
