/*
 * Debug panel that forces a chosen action on each of five team AI controllers and offers shortcuts
 * to end the match with fixed score pairs, change the time scale, toggle the crosshair debug view
 * or send a save. vrcActiveOptions holds the option values currently shown as active, and each AI
 * controller holds one DebugAction. OnOptionClick toggles a value in the list, and
 * OnOptionClickInternal writes the value, or its type's NONE, to the matching controller. It also
 * drops that controller's previous value from the list, so each category has at most one active
 * value. Every time-scale shortcut and every finish-match shortcut also calls the pause manager's
 * continue.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DebugPanel : EventsBase {
    public TeamGamePlayDefenseAI AiDefense;
    public TeamGamePlayPassAI AiPass;
    public TeamGamePlayStrikeAI AiStrike;
    public TeamGamePlayServeAI AiServe;
    public TeamAIBlockController AiBlock;

    public DebugGroup DefenseGroup;
    public DebugGroup PassGroup;
    public DebugGroup StrikeGroup;
    public DebugGroup ServeGroup;
    public DebugGroup BlockGroup;

    /// <summary>
    /// The list mixes values of five different enum types; boxed enums compare by type as well as
    /// value, so values of different types never match each other in Contains or Remove.
    /// </summary>
    private List<Enum> vrcActiveOptions;

    private PauseManager vrcPauseManager;
    private GameRules vrcGameRules;

    void Awake() {
        this.vrcPauseManager = FindObjectOfType<PauseManager>();
        this.vrcGameRules = FindObjectOfType<GameRules>();
    }

    /// <summary>
    /// The list is created before the groups are initialised, because DebugItem.Init calls
    /// IsActiveOption on this panel, and that call needs the list to exist.
    /// </summary>
    void Start() {
        this.vrcActiveOptions = new List<Enum>();
        this.InitInternal();
    }

    void Update() {
        // The keyboard shortcuts work only in development builds.
        if (!Debug.isDebugBuild) {
            return;
        }

        if (Input.GetKeyUp(KeyCode.W)) {
            this.OnWinBtnClick();
        }

        if (Input.GetKeyUp(KeyCode.L)) {
            this.OnLostBtnClick();
        }

        // Keys 1 to 6 map to time scales 0.01, 0.25, 0.5, 0.75, 1 and 2.5.
        if (Input.GetKeyUp(KeyCode.Alpha1)) {
            this.OnTimeScaleBtnClick(0.01f);
        }

        if (Input.GetKeyUp(KeyCode.Alpha2)) {
            this.OnTimeScaleBtnClick(0.25f);
        }

        if (Input.GetKeyUp(KeyCode.Alpha3)) {
            this.OnTimeScaleBtnClick(0.5f);
        }

        if (Input.GetKeyUp(KeyCode.Alpha4)) {
            this.OnTimeScaleBtnClick(0.75f);
        }

        if (Input.GetKeyUp(KeyCode.Alpha5)) {
            this.OnTimeScaleBtnClick(1.0f);
        }

        if (Input.GetKeyUp(KeyCode.Alpha6)) {
            this.OnTimeScaleBtnClick(2.5f);
        }
    }

    private void InitInternal() {
        this.DefenseGroup.Init(this);
        this.PassGroup.Init(this);
        this.StrikeGroup.Init(this);
        this.ServeGroup.Init(this);
        this.BlockGroup.Init(this);
    }

    public bool IsActiveOption(Enum vrpActionEnum) {
        return this.vrcActiveOptions.Contains(vrpActionEnum);
    }

    /// <summary>
    /// Clicking an active value removes it and sets its controller to that type's NONE; clicking an
    /// inactive value adds it and applies it to the controller.
    /// </summary>
    public void OnOptionClick(Enum vrpActionEnum) {
        if (this.IsActiveOption(vrpActionEnum)) {
            this.vrcActiveOptions.Remove(vrpActionEnum);
            this.OnOptionClickInternal(this.GetNoneAction(vrpActionEnum));
        } else {
            this.vrcActiveOptions.Add(vrpActionEnum);
            this.OnOptionClickInternal(vrpActionEnum);
        }
    }

    private void OnOptionClickInternal(Enum vrpActionEnum) {
        // GetNoneAction returns null for a type it does not know, and such a value changes nothing
        // here.
        if (vrpActionEnum == null) {
            return;
        }

        if (vrpActionEnum is En_AIDebugServ) {
            En_AIDebugServ vrlActionValue = (En_AIDebugServ)vrpActionEnum;
            En_AIDebugServ vrlCurrValue = this.AiServe.DebugAction;
            // Example: the serve AI is on value A and the user clicks B. OnOptionClick adds B,
            // this line removes A from the list, the AI is set to B, and the group reloads so that
            // only B shows as active.
            if (vrlCurrValue != En_AIDebugServ.NONE && this.vrcActiveOptions.Contains(vrlCurrValue)) {
                this.vrcActiveOptions.Remove(vrlCurrValue);
            }

            this.AiServe.DebugAction = vrlActionValue;
            this.ServeGroup.Reload();
        }

        if (vrpActionEnum is En_AIDebugStrike) {
            En_AIDebugStrike vrlActionValue = (En_AIDebugStrike)vrpActionEnum;
            En_AIDebugStrike vrlCurrValue = this.AiStrike.DebugAction;
            if (vrlCurrValue != En_AIDebugStrike.NONE && this.vrcActiveOptions.Contains(vrlCurrValue)) {
                this.vrcActiveOptions.Remove(vrlCurrValue);
            }

            this.AiStrike.DebugAction = vrlActionValue;
            this.StrikeGroup.Reload();
        }

        if (vrpActionEnum is EN_AIDebugBlock) {
            EN_AIDebugBlock vrlActionValue = (EN_AIDebugBlock)vrpActionEnum;
            EN_AIDebugBlock vrlCurrValue = this.AiBlock.DebugAction;
            if (vrlCurrValue != EN_AIDebugBlock.NONE && this.vrcActiveOptions.Contains(vrlCurrValue)) {
                this.vrcActiveOptions.Remove(vrlCurrValue);
            }

            this.AiBlock.DebugAction = vrlActionValue;
            this.BlockGroup.Reload();
        }

        if (vrpActionEnum is En_AIDebugDefenseReceive) {
            En_AIDebugDefenseReceive vrlActionValue = (En_AIDebugDefenseReceive)vrpActionEnum;
            En_AIDebugDefenseReceive vrlCurrValue = this.AiDefense.DebugAction;
            if (vrlCurrValue != En_AIDebugDefenseReceive.NONE && this.vrcActiveOptions.Contains(vrlCurrValue)) {
                this.vrcActiveOptions.Remove(vrlCurrValue);
            }

            this.AiDefense.DebugAction = vrlActionValue;
            this.DefenseGroup.Reload();
        }

        if (vrpActionEnum is En_AIDebugPassReceive) {
            En_AIDebugPassReceive vrlActionValue = (En_AIDebugPassReceive)vrpActionEnum;
            En_AIDebugPassReceive vrlCurrValue = this.AiPass.DebugAction;
            if (vrlCurrValue != En_AIDebugPassReceive.NONE && this.vrcActiveOptions.Contains(vrlCurrValue)) {
                this.vrcActiveOptions.Remove(vrlCurrValue);
            }

            this.AiPass.DebugAction = vrlActionValue;
            this.PassGroup.Reload();
        }
    }

    /// <summary>
    /// Every controller goes back to NONE and the list is cleared before the groups reload, so the
    /// reloaded items all show as inactive.
    /// </summary>
    public void OnResetBtnClick() {
        MenuSoundManager.PlayBtnClick(true);
        this.AiBlock.DebugAction = EN_AIDebugBlock.NONE;
        this.AiDefense.DebugAction = En_AIDebugDefenseReceive.NONE;
        this.AiPass.DebugAction = En_AIDebugPassReceive.NONE;
        this.AiServe.DebugAction = En_AIDebugServ.NONE;
        this.AiStrike.DebugAction = En_AIDebugStrike.NONE;

        this.vrcActiveOptions.Clear();

        this.DefenseGroup.Reload();
        this.PassGroup.Reload();
        this.StrikeGroup.Reload();
        this.ServeGroup.Reload();
        this.BlockGroup.Reload();
    }

    /// <summary>
    /// The win and lost shortcuts pass the pairs (3, 0), (0, 3), (3, 2) and (2, 3) to
    /// DebugFinishMatch, then resume through the pause manager.
    /// </summary>
    public void OnWinBtnClick() {
        this.vrcGameRules.Pr_PointsRules.DebugFinishMatch(3, 0);
        this.vrcPauseManager.OnContinueBtnClick();
    }

    public void OnLostBtnClick() {
        this.vrcGameRules.Pr_PointsRules.DebugFinishMatch(0, 3);
        this.vrcPauseManager.OnContinueBtnClick();
    }

    public void OnWin32BtnClick() {
        this.vrcGameRules.Pr_PointsRules.DebugFinishMatch(3, 2);
        this.vrcPauseManager.OnContinueBtnClick();
    }

    /// <summary>
    /// This only toggles the component if one exists in the scene, and it does not resume the game.
    /// </summary>
    public void OnShowCrosshairDebug() {
        CrosshairMovementDebug vrlDebug = FindObjectOfType<CrosshairMovementDebug>();
        if (vrlDebug != null) {
            vrlDebug.enabled = !vrlDebug.enabled;
        }
    }

    public void OnLost23BtnClick() {
        this.vrcGameRules.Pr_PointsRules.DebugFinishMatch(2, 3);
        this.vrcPauseManager.OnContinueBtnClick();
    }

    /// <summary>
    /// The time scale is written after the continue call, so it overrides any time scale that the
    /// continue call sets.
    /// </summary>
    public void OnTimeScaleBtnClick(float vrpTimeScaleValue) {
        this.vrcPauseManager.OnContinueBtnClick();

        Time.timeScale = vrpTimeScaleValue;
    }

    public void OnCloseBtnClick() {
        this.vrcPauseManager.OnContinueBtnClick();
    }

    /// <summary>
    /// This maps an option value to the NONE member of its own enum type, and returns null for any
    /// other type.
    /// </summary>
    private Enum GetNoneAction(Enum vrpActionType) {
        if (vrpActionType is En_AIDebugServ) {
            return En_AIDebugServ.NONE;
        }

        if (vrpActionType is En_AIDebugStrike) {
            return En_AIDebugStrike.NONE;
        }

        if (vrpActionType is EN_AIDebugBlock) {
            return EN_AIDebugBlock.NONE;
        }

        if (vrpActionType is En_AIDebugDefenseReceive) {
            return En_AIDebugDefenseReceive.NONE;
        }

        if (vrpActionType is En_AIDebugPassReceive) {
            return En_AIDebugPassReceive.NONE;
        }

        return null;
    }

    /// <summary>
    /// This requires a GameSaveManager in the scene and passes the current game's save path to
    /// DebugSendToServer.CreateDebug.
    /// </summary>
    public void OnShowDebugSendSave() {
        GameSaveManager vrlGameManager = FindObjectOfType<GameSaveManager>();
        DebugSendToServer vrlSaveManager = DebugSendToServer.CreateDebug(true, vrlGameManager.Pr_CurrentGame.Pr_Path);
    }
}
