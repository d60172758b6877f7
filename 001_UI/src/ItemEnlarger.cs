/*
 * Applies configured sizes, font sizes and offsets to UI elements when certain layout conditions
 * are met. Awake fetches a tournament manager from the scene parameters. Start can then call
 * EnlargeIfPossible, which walks every EnlargementObject and each of its parameter sets. Each set
 * that passes AreEnlargementParametersCorrect goes to PerformEnlargementIfPossible, which filters
 * it by safe-area layout, canvas scaler type and tournament stage. PerformEnlargement then writes
 * the value by element type and may raise ItemEnlarged. Sets that need the safe-area layout while
 * it is off are deferred; Update subscribes to the safe-area event, and OnUseSafeArea replays only
 * those sets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemEnlarger : EventsBase
{
    /// <summary>
    /// Holds the object currently being processed. The loops assign it before each
    /// PerformEnlargement call, because that method reads the element type and element from this
    /// field rather than from a parameter.
    /// </summary>
    private EnlargementObject EnlargementObject;
    public bool PlayOnStart;
    /// <summary>
    /// When false, Update never subscribes to the safe-area event, so deferred safe-area sets are
    /// never reapplied.
    /// </summary>
    public bool CheckForUseSafeAreaUpdates;

    // EVENTS:
    public bool NotifyWhenEnlarged;

    // RESIZE:
    public List<EnlargementObject> EnlargementObjects;

    // TORUNAMENT MANAGER
    private TournamentManager vrcTournamentManager;

    // SAFE AREA:
    private bool vrcEnlargementBlockedBySafeArea;

    // EVENTS MANAGEMENT:
    private bool vrcEventSubscribed;

    /// <summary>
    /// Start runs after Awake, so the tournament manager is already fetched when PlayOnStart
    /// triggers an immediate pass.
    /// </summary>
    void Start()
    {
        if (PlayOnStart)
        {
            EnlargeIfPossible();
        }
    }

    void Update()
    {
        // Subscription is polled every frame because Pr_EventsManager may still be null at first.
        // The flag limits this to a single subscription once the manager exists.
        if (!vrcEventSubscribed && Pr_EventsManager != null && CheckForUseSafeAreaUpdates)
        {
            vrcEventSubscribed = true;
            Pr_EventsManager.Ev_UseSafeArea += OnUseSafeArea;
        }
    }

    private void OnUseSafeArea()
    {
        // The handler does nothing unless an earlier pass deferred a safe-area set. In that case
        // it stays subscribed.
        if (vrcEnlargementBlockedBySafeArea)
        {
            vrcEnlargementBlockedBySafeArea = false;
            // Clearing the flag and unsubscribing means the replay runs at most once.
            Pr_EventsManager.Ev_UseSafeArea -= OnUseSafeArea;
            foreach (EnlargementObject vrlEnlargementObject in this.EnlargementObjects)
            {
                this.EnlargementObject = vrlEnlargementObject;
                if ((this.EnlargementObject.Element() != null || this.EnlargementObject.ElementRectTransform() != null) && this.EnlargementObject.EnlargementParameters != null)
                {
                    foreach (EnlargementParameters vrlEnlargementParameters in this.EnlargementObject.EnlargementParameters)
                    {
                        // Only safe-area sets are replayed; sets already applied in the first pass
                        // are not repeated.
                        if (vrlEnlargementParameters.OnlyWhenSafeAreaLayout && AreEnlargementParametersCorrect(vrlEnlargementParameters))
                        {
                            PerformEnlargementIfPossible(vrlEnlargementParameters);
                        }
                    }
                }
            }
        }
    }

    void Awake()
    {
        if (SceneLoader.HasParams())
        {
            // If the scene has no parameters, this stays null, and AreEnlargementParametersCorrect
            // then rejects every tournament-dependent set.
            vrcTournamentManager = (TournamentManager)SceneLoader.GetParams("keyTournamentManager");
        }
    }

    // PUBLIC:
    public void SetEnlargementElement(LayoutElement vrpEnlargementElement)
    {
        // Acts only when exactly one object exists; with zero or several, the call is ignored.
        if (this.EnlargementObjects != null && this.EnlargementObjects.Count == 1)
        {
            this.EnlargementObject = EnlargementObjects[0];
            // Replaces the layout element on the first object, which is what its Element getter
            // can then return for later passes.
            this.EnlargementObject.EnlargementElementLayout = vrpEnlargementElement;
        }
    }

    // RESIZE:
    public void EnlargeIfPossible()
    {
        if (this.EnlargementObjects != null && this.EnlargementObjects.Count > 0)
        {
            foreach (EnlargementObject vrlEnlargementObject in this.EnlargementObjects)
            {
                this.EnlargementObject = vrlEnlargementObject;
                // Objects with neither an element nor a rect transform are skipped entirely.
                if (this.EnlargementObject.Element() != null || this.EnlargementObject.ElementRectTransform() != null) 
                {
                    if (this.EnlargementObject.EnlargementParameters != null && this.EnlargementObject.EnlargementParameters.Count > 0)
                    {
                        foreach (EnlargementParameters vrlEnlargementParameters in this.EnlargementObject.EnlargementParameters)
                        {
                            if (AreEnlargementParametersCorrect(vrlEnlargementParameters))
                            {
                                PerformEnlargementIfPossible(vrlEnlargementParameters);
                            }
                        }
                    }
                }
            }
        }
    }

    private void PerformEnlargementIfPossible(EnlargementParameters vrpEnlargementParameters)
    {
        // Deferral marks the component as blocked instead of applying the set, so OnUseSafeArea
        // can replay it.
        if (vrpEnlargementParameters.OnlyWhenSafeAreaLayout && !SafeAreaManager.UseSafeAreaLayout)
        {
            // Any parameter set needing the safe-area layout marks the whole component as blocked,
            // and a later safe-area event reapplies only the sets that need the safe-area layout.
            vrcEnlargementBlockedBySafeArea = true;
            return;
        }

        // A scale-dependent set applies only when the current canvas scaler type matches its
        // CanvasScalerType.
        if (vrpEnlargementParameters.IsScaleDependent && CanvasScalerModify.GetCanvasScalerType() != vrpEnlargementParameters.CanvasScalerType)
        {
            return;
        }

        // PERFORM CHECKS IF ENLARGEMENT IS TOURNAMENT DEPENDENT:
        if (vrpEnlargementParameters.IsTournamentDependent)
        {
            // Reached only after AreEnlargementParametersCorrect confirmed the tournament manager
            // is non-null for tournament-dependent sets.
            En_TeamCompetitionType vrlCompetitionType = vrcTournamentManager.Pr_CompetitionInfo.Pr_CompetitionType;

            if (vrlCompetitionType == vrpEnlargementParameters.CompetitionType)
            {
                TournamentStageSaved vrlSavedStage = vrcTournamentManager.Pr_TorunamentSaved.GetCurrentStage();
                // The phase is found by looking up the saved current stage's id in the tournament
                // data.
                En_TournamentPhase vrlStagePhase = (vrcTournamentManager.Pr_TournamentData.GetStageById(vrlSavedStage.Pr_StageId)).Pr_Phase;

                // Both the competition type and the stage phase must match; otherwise nothing is
                // applied and no event fires.
                if (vrlStagePhase == vrpEnlargementParameters.TournamentPhase)
                {
                    PerformEnlargement(vrpEnlargementParameters);
                }
            }
        }
        else
        {
            PerformEnlargement(vrpEnlargementParameters);
        }
    }

    private void PerformEnlargement(EnlargementParameters vrpEnlargementParameters)
    {
        // An element type with no matching case writes nothing, but PostEnlargementProdecure still
        // runs.
        switch (this.EnlargementObject.EnlargementElementType)
        {
            case En_EnlargementElementType.LAYOUT_ELEMENT:
                // The as cast yields null when the element is not a LayoutElement, so element type
                // and element must agree.
                PerformEnlargementForLayoutElement(vrpEnlargementParameters, this.EnlargementObject.Element() as LayoutElement);
                break;
            case En_EnlargementElementType.TEXT:
                PerformEnlargementForText(vrpEnlargementParameters, this.EnlargementObject.Element() as Text);
                break;
            case En_EnlargementElementType.RECT_TRANSFORM:
                PerformEnlargementForRectTransform(vrpEnlargementParameters, this.EnlargementObject.ElementRectTransform());
                break;
        }

        PostEnlargementProdecure();
    }

    private void PerformEnlargementForText(EnlargementParameters vrpEnlargementParameters, Text vrpText)
    {
        // Both parts are truncated to int before adding. For example, a value of 24.9 with a
        // safe-area value of 10.7 gives 24 + 10 = 34.
        int vrlCustomMargin = vrpEnlargementParameters.ValueCombination.ValueOptions.AddMarginValueToEnlargement ? (int)vrpEnlargementParameters.ValueCombination.GetSafeAreaValue() : 0;

        switch (vrpEnlargementParameters.EnlargementParameter)
        {
            case En_LayoutElement.TEXT_SIZE:
                vrpText.fontSize = (int)vrpEnlargementParameters.EnlargementValue + vrlCustomMargin;
                break;
            case En_LayoutElement.MIN_TEXT_SIZE:
                vrpText.resizeTextMinSize = (int)vrpEnlargementParameters.EnlargementValue + vrlCustomMargin;
                // Best fit is switched on so the min and max sizes take effect.
                vrpText.resizeTextForBestFit = true;
                break;
            case En_LayoutElement.MAX_TEXT_SIZE:
                vrpText.resizeTextMaxSize = (int)vrpEnlargementParameters.EnlargementValue + vrlCustomMargin;
                vrpText.resizeTextForBestFit = true;
                break;
        }
    }

    private void PerformEnlargementForLayoutElement(EnlargementParameters vrpEnlargementParameters, LayoutElement vrpLayoutElement)
    {
        float vrlCustomMargin = vrpEnlargementParameters.ValueCombination.ValueOptions.AddMarginValueToEnlargement ? vrpEnlargementParameters.ValueCombination.GetSafeAreaValue() : 0;

        switch (vrpEnlargementParameters.EnlargementParameter)
        {
            case En_LayoutElement.MINIMUM_HEIGHT:
                // These are absolute assignments, so repeated passes give the same result.
                vrpLayoutElement.minHeight = vrpEnlargementParameters.EnlargementValue + vrlCustomMargin;
                break;

            case En_LayoutElement.MINIMUM_WIDTH:
                vrpLayoutElement.minWidth = vrpEnlargementParameters.EnlargementValue + vrlCustomMargin;
                break;

            case En_LayoutElement.PREFERRED_HEIGHT:
                vrpLayoutElement.preferredHeight = vrpEnlargementParameters.EnlargementValue + vrlCustomMargin;
                break;

            case En_LayoutElement.PREFERRED_WIDTH:
                vrpLayoutElement.preferredWidth = vrpEnlargementParameters.EnlargementValue + vrlCustomMargin;
                break;
        }
    }

    private void PerformEnlargementForRectTransform(EnlargementParameters vrpEnlargementParameters, RectTransform vrpRectTransformElement)
    {
        // Two separate margins are computed: this one enlarges the size, and the next one moves
        // the position.
        float vrlCustomSenSizeMargin = vrpEnlargementParameters.ValueCombination.ValueOptions.AddMarginValueToEnlargement ? vrpEnlargementParameters.ValueCombination.GetSafeAreaValue() : 0;
        float vrlCustomMargin = vrpEnlargementParameters.ValueCombination.ValueOptions.AddMarginValueToPosY ? vrpEnlargementParameters.ValueCombination.GetSafeAreaValue() : 0;
        // Remove takes priority over Add. If both are set with a safe-area value of 30, the
        // position margin is -30.
        vrlCustomMargin = vrpEnlargementParameters.ValueCombination.ValueOptions.RemoveMarginValueFromPosY ? -vrpEnlargementParameters.ValueCombination.GetSafeAreaValue() : vrlCustomMargin;

        switch (vrpEnlargementParameters.EnlargementParameter)
        {
            case En_LayoutElement.RECT_HEIGHT:

                // The bottom edge is shifted by the position margin before the size is set.
                vrpRectTransformElement.offsetMin = new Vector2(vrpRectTransformElement.offsetMin.x, vrpRectTransformElement.offsetMin.y + vrlCustomMargin);
                // Height becomes EnlargementValue plus the size margin, for example 100 + 30 =
                // 130. The x component is taken from the current rect width.
                vrpRectTransformElement.sizeDelta = new Vector2(vrpRectTransformElement.rect.width, vrpEnlargementParameters.EnlargementValue + vrlCustomSenSizeMargin);

                // The left and right overrides run after sizeDelta, so their values take
                // precedence.
                if(vrpEnlargementParameters.ValueCombination.ValueOptions.UseRectLeft)
                {
                    vrpRectTransformElement.offsetMin = new Vector2(vrpEnlargementParameters.ValueCombination.RectLeft, vrpRectTransformElement.offsetMin.y);
                }

                if (vrpEnlargementParameters.ValueCombination.ValueOptions.UseRectRight)
                {
                    vrpRectTransformElement.offsetMax = new Vector2(vrpEnlargementParameters.ValueCombination.RectRight, vrpRectTransformElement.offsetMax.y);
                }
                
                break;
            case En_LayoutElement.MODIFY_LEFT_MARGIN:
                // Unlike the size cases, this is relative: each pass adds to the current offset,
                // so two passes shift it twice.
                vrpRectTransformElement.offsetMin = new Vector2(vrpRectTransformElement.offsetMin.x + vrpEnlargementParameters.EnlargementValue, vrpRectTransformElement.offsetMin.y);
                break;

            case En_LayoutElement.MODIFY_TOP_MARGIN:
                // Moving both offsets by the same amount shifts the rect vertically without
                // changing its height.
                vrpRectTransformElement.offsetMin = new Vector2(vrpRectTransformElement.offsetMin.x, vrpRectTransformElement.offsetMin.y + vrpEnlargementParameters.EnlargementValue);
                vrpRectTransformElement.offsetMax = new Vector2(vrpRectTransformElement.offsetMax.x, vrpRectTransformElement.offsetMax.y + vrpEnlargementParameters.EnlargementValue);
                break;
        }
    }

    private void PostEnlargementProdecure()
    {
        // The event fires once per applied set, so one pass can raise it several times.
        if (this.NotifyWhenEnlarged && this.Pr_EventsManager != null)
        {
            this.Pr_EventsManager.InvokeEvent(En_EventsNames.ItemEnlarged, null, null);
        }
    }

    private bool AreEnlargementParametersCorrect(EnlargementParameters vrpEnlargementParameters)
    {
        // An EnlargementValue of -1 marks an unused set. A tournament-dependent set also requires
        // the manager, so a set with IsTournamentDependent true and no manager is rejected.
        return vrpEnlargementParameters.EnlargementValue != -1 && ((vrpEnlargementParameters.IsTournamentDependent && vrcTournamentManager != null) || !vrpEnlargementParameters.IsTournamentDependent);
    }
}
