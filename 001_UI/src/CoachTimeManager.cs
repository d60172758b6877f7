/*
 * Runs the coach-time screen, where the player's team spends a 30-second budget on trainer talks
 * that raise or lower player motivation. Show resets the budget, deals the talk slots and fills
 * one card per on-field position. Each slot click checks the remaining time and the price,
 * consumes the product and tweens the time down by 6 seconds. It then applies a random effect from
 * the XML data loaded in Awake and redeals the slots. Hide clears both teams' waiting flags and
 * raises TeamTrainerTimeFinished with every card's final motivation.
 */
using ListExt;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine.UI;
using UnityEngine;
using System.IO;

public class CoachTimeManager : EventsBase, I_BaseUI {

    #region Static

    /// <summary>
    /// With TALK_DURATION at 6, a full budget allows five talks (30, 24, 18, 12, 6, 0); at 0 a slot
    /// click shows NoTimePopup instead.
    /// </summary>
    private static int TOTAL_TRAINER_TIME_VALUE = 30;
    private static int TALK_DURATION = 6;

    #endregion

    #region UnityInteractions

    public CanvasScaler CanvasScaler;
    public TopBarScript TopBarScript;
    public InstructionPanelManager TutorialManager;
    public Image PlayerTeamFlag;
    public Text PlayerTeamName;
    public GameObject ViewContent;
    public Text LeftTrainerTime;
    public Text TrainerTalkPrice;
    public ExperienceBarAnim ExperienceBarAnim;
    public ExperiencePopupController ExperiencePopup;
    public DialogButtonOkTitle NoTimePopup;
    public GameObject SlotsOverlay;    
    public CoachTimeUISlot[] Slots;
    public CoachTimePlayer[] Players;
    public Sprite[] SlotsIcon;    

    #endregion
    
    #region Variables

    /// <summary>
    /// Ids of the talk slots; each must match a Slot id in the XML, and each id minus one must be
    /// an index into SlotsIcon.
    /// </summary>
    private int[] vrcSlotsIds = { 1, 2, 3, 4 };
    private int vrcCurrentTrainerTimeValue = TOTAL_TRAINER_TIME_VALUE;
    /// <summary>
    /// Holds the last clicked talk as "slotId-msgId", or is empty after Show so that no message is
    /// excluded on the first deal.
    /// </summary>
    private string vrcLastTrainerDialog = string.Empty;

    #endregion

    #region Public properties

    #region StaticBindinds

    /// <summary>
    /// Bind to gameRules from MatchView Scene on start init.
    /// </summary>
    public GameRules Pr_GameRules {
        get;
        internal set;
    }

    /// <summary>
    /// Trainer time controller in current rules
    /// </summary>
    public GameRulesCoachTimeController Pr_TrainerTimeController {
        get;
        internal set;
    }

    /// <summary>
    /// Coach Time data source. Binded in Awake from Res folder
    /// </summary>
    public CoachTimeRoot Pr_TrainerTimeData {
        get;
        set;
    }

    #endregion StaticBindinds


    public int LeftTrainerTimeValue {
        get {
            return vrcCurrentTrainerTimeValue;
        }
        // The setter also redraws the label, e.g. 24 gives "24 / 30s" with a colored slash;
        // AnimateLeftTrainerTime tweens this property by name, so every tween step passes through
        // here.
        set {
            vrcCurrentTrainerTimeValue = value;
            LeftTrainerTime.supportRichText = true;
            LeftTrainerTime.text = vrcCurrentTrainerTimeValue + " <color=#55C7F0>/</color> " + TOTAL_TRAINER_TIME_VALUE + "s";
        }
    }

    /// <summary>
    /// Current Team
    /// </summary>
    public TeamScript Pr_Team {
        get {
            // Picks TeamUp when the saved player team id matches TeamUp's id; any other value
            // falls to TeamDown.
            Int64 vrlPlayerTeamId = Pr_GameRules.Pr_SavedGame.Pr_Result.Pr_PlayerTeamId;
            return vrlPlayerTeamId == Pr_GameRules.Pr_TeamUp.Pr_TeamInfo.Pr_TeamId ? Pr_GameRules.Pr_TeamUp : Pr_GameRules.Pr_TeamDown;
        }
    }

    /// <summary>
    /// Team save info script; util getter for Pr_Team.Pr_TeamInfo
    /// </summary>
    public GameSaveTeamInfo Pr_TeamInfoSave {
        get {
            return Pr_Team.Pr_TeamInfo;
        }
    }

    /// <summary>
    /// Team Change controller for this team; util getter for Pr_Team.Pr_Change
    /// </summary>
    TeamChangeController Pr_ChangeController {
        get {
            return Pr_Team.Pr_Change;
        }
    }

    #endregion

    #region MonoBehaviour methods

    void Awake() {
        Pr_GameRules = FindObjectOfType<GameRules>();
        Pr_TrainerTimeController = FindObjectOfType<GameRulesCoachTimeController>();
        // Loaded in Awake so the data exists before Show or a slot click reads it.
        LoadTrainerTimeData();
    }
	// Use this for initialization
	void Start () {
        InitTrainerTalkPrice();
        Canvas.ForceUpdateCanvases();
        ExperiencePopup.Pr_CurrentSceneName = "MatchScene";
	}

    #endregion

    #region Public methods

    /// <summary>
    /// UI method for hiding trainer time view
    /// </summary>
    public void Hide() {
        ViewContent.SetActive(false);
        // Both waiting flags are cleared before the finished event is raised with the cards'
        // motivations.
        Pr_TrainerTimeController.Pr_CoachTimeInfo.IsWaitingTeamUp = false;
        Pr_TrainerTimeController.Pr_CoachTimeInfo.IsWaitingTeamDown = false;
        InvokeEvent(En_EventsNames.TeamTrainerTimeFinished, PrepareMotivationInfoArray(), this);
    }

    /// <summary>
    /// UI method for accesing if view is visible
    /// </summary>
    /// <returns></returns>
    public Boolean IsVisible() {
        return ViewContent.activeInHierarchy;
    }

    /// <summary>
    /// UI method for handling android backButtonPress
    /// </summary>
    /// <param name="vrpWithSound"></param>
    /// <returns></returns>
    public Boolean OnHardwareBackBtnPressed(Boolean vrpWithSound = false) {
        // Back presses go to the innermost open layer first: the no-time popup, then the tutorial,
        // then the experience popup, and only then the whole view; true means the press was
        // consumed.
        if (NoTimePopup.OnHardwareBackButtonClick()) {
            return true;
        }

        if (TutorialManager.OnHardwareButtonBackPressed()) {
            return true;
        }

        if (ExperiencePopup.OnHardwareButtonBackClicked()) {
            return true;
        }

        if (IsVisible()) {
            if (vrpWithSound) {
                MenuSoundManager.PlayBtnClick(true);
            }
            Hide();
            return true;
        }
        return false;
    }

    /// <summary>
    /// UI method for showing trainer time view
    /// </summary>
    public void Show() {
        // Each Show starts a fresh 30-second budget through the property, so the label updates and
        // time spent in a previous visit is not kept.
        LeftTrainerTimeValue = TOTAL_TRAINER_TIME_VALUE;
        vrcLastTrainerDialog = string.Empty;
        ReloadTalkSlots();
        InitPlayers();
        iniTeam();
        ViewContent.SetActive(true);
        TutorialManager.ShowInstructionPanelIfCan();
        ExperienceBarAnim.RefreshExperienceValue();
    }

    #endregion

    #region Private methods

    private void InitTrainerTalkPrice() {
        int price = VirtualStoreAssets.GetVirtualPriceOnProduct("trainer_time_id");
        TrainerTalkPrice.text = price.ToString();
    }

    private void LoadTrainerTimeData() {
        XmlSerializer serializer = new XmlSerializer(typeof(CoachTimeRoot));
        TextAsset _xml = (TextAsset)UnityEngine.Resources.Load("XML/CoachTime", typeof(TextAsset));
        // The asset must exist at the Resources path XML/CoachTime; otherwise Load returns null
        // and reading its text throws.
        StreamReader reader = new StreamReader(SaveDataXml<CoachTimeRoot>.GenerateStreamFromString(_xml.text));
        Pr_TrainerTimeData = (CoachTimeRoot)serializer.Deserialize(reader);
    }

    private void ReloadTalkSlots() {
        // The ids are shuffled so that on-screen slot i shows id vrlShuffledArray[i]; more than
        // four Slots would index past the list.
        List<int> vrlShuffledArray = vrcSlotsIds.ToList();
        vrlShuffledArray.Shuffle();
        int vrlLastSlotDialogId = -1;
        int vrlLastMsgDialogId = -1;
        // Splits the stored text, e.g. "3-7" gives slot 3 and message 7, so whichever on-screen
        // slot draws id 3 avoids message 7.
        if (!string.IsNullOrEmpty(vrcLastTrainerDialog)) {
            vrlLastSlotDialogId = int.Parse(vrcLastTrainerDialog.Split('-')[0]);
            vrlLastMsgDialogId = int.Parse(vrcLastTrainerDialog.Split('-')[1]);
        }

        float vrlSlotsAnimatinoDelay = 0f;
        for (int i = 0; i < Slots.Count(); i++) {
            int slotIndex = vrlShuffledArray[i];
            CoachTimeUISlot _slot = Slots[i];

            Sprite _slotIcon = SlotsIcon[slotIndex - 1];
            // Gives null if the XML has no slot with this id, and the message draw below then
            // throws.
            CoachTimeSlot _data = Pr_TrainerTimeData.GetSlotDataById(slotIndex);
            if (vrlLastSlotDialogId == slotIndex) {
                _slot.SetData(slotIndex, _data.GetRandomTrainerMessage(vrlLastMsgDialogId), _slotIcon, vrlSlotsAnimatinoDelay);
            } else {
                _slot.SetData(slotIndex, _data.GetRandomTrainerMessage(), _slotIcon, vrlSlotsAnimatinoDelay);
            }
            // Staggers the slot animations; with four slots the delays are 0, 0.3, 0.6 and 0.9
            // seconds.
            vrlSlotsAnimatinoDelay += 0.3f;
        }
    }

    private void InitPlayers() {
        PlayerScript[] vrcTeamCurrentlyPlayingPlayers = Pr_Team.Pr_CurrentlyPlayingPlayers;
        TeamPositionBase vrcCurrentPositionSet = Pr_Team.Pr_Positions.Pr_CurrentPositionSet;
        for (int i = 0; i < vrcTeamCurrentlyPlayingPlayers.Length; i++) {
            PlayerScript vrcCurrentPlayer = vrcTeamCurrentlyPlayingPlayers[i];
            //Get Vrp position from current Team
            int vrpPlayingPlayerIndex = Pr_Team.FindIndexOfPlayer(Pr_Team.GetPlayerById(vrcCurrentPlayer.Pr_PlayerInfo.Pr_PlayerId));
            En_PositionInMatch vrlCurrentPosition = vrcCurrentPositionSet.GetPositionInMatchForPlayingPlayerIndex(vrpPlayingPlayerIndex);
            CoachTimePlayer vrcPlayer = Players.FirstOrDefault(x => x.Position == vrlCurrentPosition);

            if (vrcPlayer != null) {
                vrcPlayer.Init(vrcCurrentPlayer.Pr_PlayerInfo.Pr_PlayerId, this);
            }
        }
    }

    private void iniTeam() {
        TeamInfoScript vrcCurrentTeam = Pr_Team.Pr_TeamInfo.Pr_Team;
        PlayerTeamFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrcCurrentTeam.Pr_FlagFileName));
        PlayerTeamName.text = vrcCurrentTeam.GetTeamNameForCurrentLanguage().ToUpper();
    }

    private void AnimateLeftTrainerTime(int vrpNewTimeValue) {
        // Skips a target equal to the current value and any negative target, so the countdown is
        // never tweened below zero.
        if (vrcCurrentTrainerTimeValue == vrpNewTimeValue) {
            return;
        }
        if (vrpNewTimeValue < 0) {
            return;
        }
        // The 1-second tween drives LeftTrainerTimeValue by its name, so renaming that property
        // breaks the countdown.
        GoTween mTween = new GoTween(this, 1f, new GoTweenConfig().intProp("LeftTrainerTimeValue", vrpNewTimeValue, false).setEaseType(GoEaseType.SineIn));
        GoTweenFlow mainFlow = new GoTweenFlow();
        mainFlow.insert(0, mTween);
        mainFlow.play();
    }

    private void ApplyTalkEffect() {
        // Example: an effect with motivations of 2 players at +10 and 1 player at -5 needs 3
        // cards; the shuffled motivations are dealt to 3 random cards in turn, with delays of 0,
        // 0.2 and 0.4 seconds.
        CoachTimeEffect vrpEffect = Pr_TrainerTimeData.GetRandomTrainerTimeEffect();
        int vrlNumberOfPlayersToApplyEffect = vrpEffect.GetNumberOfPlayersToMotivation();
        // GetRange throws if the effect asks for more players than there are cards.
        List<CoachTimePlayer> vrlPlayers = GetRandomPlayers(vrlNumberOfPlayersToApplyEffect);
        int vrlEffectPlayersUsedIndex = 0;
        float vrlMotivationApplyDelay = 0f;
        vrpEffect.Pr_Motivations.Shuffle();

        foreach (CoachTimeMotivation _motivation in vrpEffect.Pr_Motivations) {
            for (int i = 0; i < _motivation.Pr_Players; i++) {
                CoachTimePlayer vrlCurrentPlayer = vrlPlayers[vrlEffectPlayersUsedIndex];
                vrlCurrentPlayer.AnimateMotivation(_motivation.Pr_Percent, vrlMotivationApplyDelay);
                vrlCurrentPlayer.AnimateEmoticon(_motivation.Pr_Percent, vrlMotivationApplyDelay);
                vrlEffectPlayersUsedIndex++;
                vrlMotivationApplyDelay += 0.2f;
            }
        }
    }

    private List<CoachTimePlayer> GetRandomPlayers(int vrpNumberOfPlayers) {
        List<CoachTimePlayer> vrlTempPlayers = Players.ToList();
        vrlTempPlayers.Shuffle();
        return vrlTempPlayers.GetRange(0, vrpNumberOfPlayers);
    }

    private IEnumerator UnlockSlotDelay(float vrpDelay) {
        yield return new WaitForSeconds(vrpDelay);
        // Hides the overlay that the slot click turned on, once the delay has passed.
        SlotsOverlay.SetActive(false);
    }

    private List<PlayerCoachTimeInfo> PrepareMotivationInfoArray() {
        // Takes every card, including any that InitPlayers did not match this visit, and pairs its
        // clamped motivation with its PlayerId.
        List<CoachTimePlayer> vrlPlayers = Players.ToList();
        List<PlayerCoachTimeInfo> vrlResult = new List<PlayerCoachTimeInfo>();
        foreach (CoachTimePlayer _player in vrlPlayers) {
            PlayerCoachTimeInfo vrlMotivation = new PlayerCoachTimeInfo {
              Pr_Percent = _player.MotivationPercent,
              Pr_PlayerId = _player.PlayerId
            };
            vrlResult.Add(vrlMotivation);
        }
        return vrlResult;
    }

    #endregion

    #region UnityInteractions methods

    public void OnBackBtnClick() {
        Hide();
    }

    public void OnTutorialBtnClick() {
        TutorialManager.ShowInstructionPanel();
    }

    public void OnExperienceBarBtnClick() {
        ExperiencePopup.Show(true);
    }

    public void OnTrainerTimeSlotBtnClick(long vrpSlotId, long vrpMsgId) {
        MenuSoundManager.PlayBtnClick(true);
        // Only an exact zero counts as out of time; the price check comes after it, so an empty
        // budget shows NoTimePopup even when the purchase would be allowed.
        bool hasTime = vrcCurrentTrainerTimeValue != 0;
        if (hasTime) {
            int price = VirtualStoreAssets.GetVirtualPriceOnProduct("trainer_time_id");
            if (VirtualStoreAssets.CheckIfPurhaseIsAllowed(price)) { 
                // Recorded before ReloadTalkSlots below so the redeal avoids repeating the clicked
                // message for that slot id.
                vrcLastTrainerDialog = vrpSlotId + "-" + vrpMsgId;
                SlotsOverlay.SetActive(true);
                StoreAssets.ConsumeProduct("trainer_time_id");
                ExperienceBarAnim.AnimateExperienceValue(-1);
                AnimateLeftTrainerTime(vrcCurrentTrainerTimeValue - TALK_DURATION);
                ApplyTalkEffect();
                ReloadTalkSlots();
                // The overlay stays on for 2.5 seconds, longer than the 1-second time tween.
                StartCoroutine(UnlockSlotDelay(2.5f));
            } else {
                ExperiencePopup.Show(false);
            }
        } else {
            NoTimePopup.SetDialogVisible(true);
        }
    }

    #endregion
}
