/*
 * Runs a user-controlled serve through a crosshair. OnStartServing replaces this team's crosshairs
 * with a serve crosshair on the server and starts it with accuracy and force settings. When that
 * crosshair starts, the ball is thrown up. When the drag crosshair is destroyed, that counts as
 * the aim being set: the final position, accuracy and force become the serve, and Reset then tears
 * everything down.
 */
using UnityEngine;

public class TeamGamePlayServeUser : TeamGamePlayServe {
    public TeamGamePlayServeUser() {

    }
    CrosshairDragController Pr_Crosshair { get; set; }


    protected override void OnStartServing(TeamGamePlayController vrpController, PlayerScript vrpServingPlayer) {
        vrpController.Pr_CorsshairsManager.DestroyAllCrosshairs(Pr_IsTeamUp);
        Pr_CrosshairController = CrosshairController.CreateCrosshairServ(false);
        Pr_Crosshair = vrpController.Pr_CorsshairsManager.AddController(vrpServingPlayer, Pr_CrosshairController, true);
        // This subscription is what turns the end of the drag into the serve, through
        // OnCrosshairDragControllerDestroyed.
        Pr_Crosshair.Ev_Destroyed += OnCrosshairDragControllerDestroyed;

        CrosshairForceInitData vrLocData = new CrosshairForceInitData(PassValues.GetBestTimeValue(), PassValues.GetWorstTimeValue(), PassValues.GetForceTimeFromMaxToMin(), PassValues.UserForceSecondFunction, PassValues.ForcePercentStartSecondFunctionOn, PassValues.ForceTimeValueStartSecondFunction);
        // Force starts running once the crosshair is moved, not at creation.
        vrLocData.Pr_StartForceOnPositionChanged = true;
        Pr_CrosshairController.Start(CreateAccuracyInit(true), vrLocData, false, null);
        Pr_CrosshairController.Ev_StateChanged += OnCrosshairStateChanged;
    }

    /// <summary>
    /// The first start of the crosshair throws the ball up; events that arrive after the serve
    /// stops working are ignored.
    /// </summary>
    void OnCrosshairStateChanged(CrosshairController vrpController, bool vrpStarted) {
        if (!Pr_Working) {
            return;
        }

        if (vrpStarted) {
            ThrowUpBall(Pr_ServingPlayer);
        }
    }

    void OnCrosshairDragControllerDestroyed(CrosshairRendererBase vrpScript) {
        // The handler unsubscribes itself first, so a single destroyed crosshair is handled at
        // most once.
        vrpScript.Ev_Destroyed -= OnCrosshairDragControllerDestroyed;
        if (Pr_Crosshair == vrpScript) {
            if (Pr_Crosshair != null) {
                // Clearing the field before OnCrosshairPositionSet matters: that call ends in
                // Reset, and with the field null Reset does not call DestroyNow on a crosshair
                // that is already being destroyed.
                Pr_Crosshair = null;
                OnCrosshairPositionSet();
            }
        }
    }

    public override void Reset() {
        base.Reset();
        if (Pr_Crosshair != null) {
            Pr_Crosshair.DestroyNow();
        }
    }

    /// <summary>
    /// Reads the stopped crosshair and turns its last position, spread by the accuracy radius, into
    /// the serve target.
    /// </summary>
    void OnCrosshairPositionSet() {
        if (!Pr_Working) {
            return;
        }

        Pr_CrosshairController.Stop();
        CrosshairDataInfo vrLocInfo = Pr_CrosshairController.GetCurrentDataInfo();
        Vector3 vrLocPos = GetPassPosition(vrLocInfo.Pr_CrosshairLastPosition, vrLocInfo.Pr_AccuracyInfo.Pr_ValueRadius);
        // With no force data, no serve is made and Reset is not called.
        if (vrLocInfo.Pr_ForceInfo == null) {
            return;
        }
        float vrLocStrikeTime = vrLocInfo.Pr_ForceInfo.Pr_Value;
        base.OnPlayerServed(Pr_ServingPlayer, vrLocPos, vrLocInfo.Pr_AccuracyInfo.Pr_ValueAccuracy, vrLocStrikeTime, vrLocInfo.Pr_ForceInfo.Pr_WasOverflow, false);
        Reset();
    }
}
