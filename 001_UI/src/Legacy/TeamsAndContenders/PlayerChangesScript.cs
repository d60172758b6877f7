/*
 * Runs the substitution screen for the local player's team: TeamUp when its id matches the saved
 * player team id, TeamDown otherwise. Show loads the flag and name, refreshes the change data from
 * the team's change controller, binds each slot to the data for its position and publishes a top
 * bar whose back action is Hide. A change takes two picks: OnPlayerFromBtnClick checks that the
 * chosen player has a possible partner and opens the popup. OnPlayerToBtnClick then records the
 * pair, reloads the data and raises OnPlayerChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Attributes;
using Core.Reflection;
using Localization;
using Resources;
using Resources.ResourcesManagement;
using Rules;
using Saveable;
using TeamsAndContenders.Single;
using UI;
using UI.Controls;
using UI.EveryDayPoints;
using UI.Popups;
using UnityEngine;
using UnityEngine.UI;

namespace Legacy.TeamsAndContenders
{
    public class PlayerChangesScript : CoreBehaviour
    {
        /// <summary>
        /// stadiumPlayerFirst is true when the first picked player was on the field.
        /// </summary>
        public delegate void OnEventPlayerChange(int stadiumContender, int reserveContender, bool stadiumPlayerFirst);

        public event OnEventPlayerChange OnPlayerChanged;

        [SerializeField] private ChangePlayerObj[] _stadiumPlayers = null;
        [SerializeField] private ChangePlayerObj[] _reservePlayers = null;
        [SerializeField] private GameObject _content = null;
        [SerializeField] private ChangePopupController _changePopupController = null;
        [SerializeField] private Image _playerTeamFlag;
        [SerializeField] private Text _playerTeamName;

        [CoreInject] private GameRules _gameRules;
        [CoreInject] private AssetBundleManager _assetBundleManager;
        [CoreInject] private GameTranslator _gameTranslator;

        /// <summary>
        /// Set through SetPlayerFromId and read by OnPlayerToBtnClick to look up the first pick, so
        /// it must be set before the second pick; -1 is the default.
        /// </summary>
        private int _contenderFromId = -1;
        /// <summary>
        /// Replaced on each ReloadPlayerChangeInfo; Show fills it, and the lookups and indicator
        /// checks all read this cached list.
        /// </summary>
        private List<ContenderChangeDataInfo> _currentPlayerChangeInfo;
        [Dispose] private SmartAsset<Sprite> _flagHolder;

        private TeamChangeController ChangeController => Team.Change;

        public TeamScript Team => _gameRules.SavedGame.Value.PlayerTeamId == _gameRules.TeamUp.TeamInfo.Team.Id ? _gameRules.TeamUp : _gameRules.TeamDown;

        public GameSaveTeamInfo TeamInfoSave => Team.TeamInfo;

        private void SetPlayerTeamData()
        {
            var team = Team.TeamInfo.Team;
            // The flag arrives later through OnTeamFlagLoaded, while the name is set at once in
            // upper case.
            StartCoroutine(_assetBundleManager.GetAssetFromBundleAsync<Sprite>("flags", team.FlagFileName, OnTeamFlagLoaded));

            _playerTeamName.text = LanguagesManager.CurrentLanguage == GameLanguage.ENG ? team.EnglishName.ToUpper() : team.PolishName.ToUpper();
        }

        private void OnTeamFlagLoaded(SmartAsset<Sprite> spriteHolder)
        {
            // Disposes the previously held flag before keeping the new one, so repeated Show calls
            // hold only the latest asset.
            _flagHolder?.Dispose();
            _flagHolder = spriteHolder;
            _playerTeamFlag.sprite = _flagHolder.Value;
        }

        private void InitPlayers()
        {
            foreach (var contenderChangeObj in _stadiumPlayers.Concat(_reservePlayers).ToList())
            {
                // Slots are matched to change data by position; a slot with no matching entry is
                // left as it was.
                var correspondingChangeInfo = _currentPlayerChangeInfo.Find(change => change.CurrentPosition == contenderChangeObj.Position);
                if (correspondingChangeInfo != null)
                {
                    contenderChangeObj.Init(correspondingChangeInfo, this);
                }
            }
        }

        public void Show()
        {
            SetPlayerTeamData();
            ReloadPlayerChangeInfo();
            InitPlayers();
            _content.SetActive(true);
            Publish(new TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate("PLAYER_CHANGES_TITLE"), true, false, null, Hide));
        }

        public void Hide()
        {
            _content.SetActive(false);
        }

        public bool IsVisible()
        {
            return _content.activeInHierarchy;
        }

        private void ShowWarningPopup(ChangeCancelReason cancelReason)
        {
            GetWarningTextAndTitleTagByChangeCancelReason(cancelReason, out var textWarningTag, out var titleWarningTag);
            Publish(new ShowPopupEvent(PopupOptions.Positive, textWarningTag, titleWarningTag, null, true, PopupSize.W600H400));
        }

        #region Callbacks

        public void OnPlayerFromBtnClick(int contenderFromId)
        {
            // If the picked player has no possible partners, a warning popup for the cancel reason
            // is shown instead of the change popup.
            var correspondingChangeInfo =
                _currentPlayerChangeInfo.Find(info => info.ContenderId == contenderFromId);
            // Warning popup if not enough contenders to change
            if (!IsPossibileChange(correspondingChangeInfo))
            {
                ShowWarningPopup(correspondingChangeInfo.ChangeCancelReason);
                return;
            }

            var team = Team.TeamInfo.Team;
            _changePopupController.ShowPopup(team, correspondingChangeInfo);
        }

        public void OnPlayerToBtnClick(int contenderToId)
        {
            var contenderFromId = _contenderFromId;
            var contenderToId1 = contenderToId;

            _changePopupController.HidePopup();
            var corespondingChangeInfo =
                _currentPlayerChangeInfo.Find(changeInfo => changeInfo.ContenderId == contenderFromId);

            // The pair is ordered by where the first pick stands. From id 5 on the field with to
            // id 12 gives stadium 5 and reserve 12; if 5 was a reserve, the roles swap. The same
            // on-field test becomes the stadiumPlayerFirst flag.
            var stadiumContenderId = corespondingChangeInfo.CurrentPosition.IsMatchPositionOnFiled()
                ? contenderFromId
                : contenderToId1;
            var reserveContenderId = corespondingChangeInfo.CurrentPosition.IsMatchPositionOnFiled()
                ? contenderToId1
                : contenderFromId;
            ChangeController.AddPlayersToChange(stadiumContenderId, reserveContenderId);
            // Reloaded before OnPlayerChanged is raised, so the cached data already includes the
            // new pair when listeners run.
            ReloadPlayerChangeInfo();
            OnPlayerChanged?.Invoke(stadiumContenderId, reserveContenderId,
                corespondingChangeInfo.CurrentPosition.IsMatchPositionOnFiled());
        }

        public void OnInfoBtnClick()
        {
            Publish(new InstructionViewModel.ShowInstructionPanelEvent(InstructionType.GameChangeInstruction));
        }

        public void OnBackBtnClick()
        {
            Hide();
        }

        #endregion

        private bool IsPossibileChange(ContenderChangeDataInfo info)
        {
            // A player with an empty list of possible partners cannot be changed.
            return info.PossibleChangesWithContenderId.Count != 0;
        }

        private void ReloadPlayerChangeInfo()
        {
            _currentPlayerChangeInfo = ChangeController.GetPlayersChangesDataInfo();
        }

        public void SetPlayerFromId(int contenderId = -1)
        {
            _contenderFromId = contenderId;
        }

        private void GetWarningTextAndTitleTagByChangeCancelReason(ChangeCancelReason reason, out string titleTag,
            out string textTag)
        {
            textTag = "";
            // The title tag is fixed and only the text depends on the reason; any reason not
            // listed gets the change-limit message.
            titleTag = "INVALID_CHANGE_TITLE";
            switch (reason)
            {
                case ChangeCancelReason.TwoLiberoOnField:
                case ChangeCancelReason.ReverseChangeTwoLiberoOnField:
                    textTag = "INVALID_CHANGE_2_LIBERO_WRONG_MESSAGE";
                    break;
                case ChangeCancelReason.LiberoInFront:
                    textTag = "AUTOMATIC_CHANGE_LIBERO_IN_FRONT_POPUP_MESSAGE";
                    break;
                default:
                    textTag = "THIS_PLAYER_HAS_ALREADY_USED_CHANGE_LIMIT";
                    return;
            }
        }

        public bool CheckIfCanShowReverseChangesIndicatorOnPosition(PositionInMatch position)
        {
            var correspondingChangeInfo = _currentPlayerChangeInfo.Find(info => info.CurrentPosition == position);
            // Shows the reverse indicator for a position whose player has a reverse change that is
            // not waiting; a position with no data gives false.
            return correspondingChangeInfo != null && (correspondingChangeInfo.HasReverseChange && !correspondingChangeInfo.IsWaitingForChange);
        }

        public bool CheckIfCanShowAutomaticChangesIndicatorOnPosition(PositionInMatch position)
        {
            return ChangeController.GetAutomaticChangesPositions().Contains(position);
        }

        public bool CheckIfCanShowWaitingChangesIndicatorOnPosition(PositionInMatch position)
        {
            var info = _currentPlayerChangeInfo.Find(i => i.CurrentPosition == position);
            // True only for a position whose data is marked as waiting for a change.
            return info != null && info.IsWaitingForChange;
        }

        [CoreRegisterEventHandler(typeof(HardwareBackButtonEvent), false)]
        void OnHardwareBackButtonEvent(object sender, EventArgs arg)
        {
            if (IsVisible())
            {
                Hide();
            }
        }
    }
}
