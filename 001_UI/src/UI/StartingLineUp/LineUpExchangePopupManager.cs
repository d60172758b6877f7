/*
 * Shows the popup listing swap candidates for a chosen contender and tears it down again.
 * ShopPopup filters the team's contenders by where the chosen contender starts. It instantiates
 * one LineUpPlayerObj button per candidate through the contender overload of Init, which marks
 * them as popup buttons. It then shows the popup and records the chosen contender with the
 * exchange manager. HidePopup clears that record, hides the popup and destroys the buttons; the
 * close button and the hardware back event both route to it.
 */
using Core;
using Core.Attributes;
using Saveable;
using System.Collections.Generic;
using TeamsAndContenders.Single;
using UnityEngine;
using UnityEngine.UI;

namespace UI.StartingLineUp
{
    public class LineUpExchangePopupManager : CoreBehaviour
    {
        [SerializeField] private Text _title;
        [SerializeField] private GameObject _buttonPrefab;
        [SerializeField] private GameObject _buttonContent;
        [SerializeField] private GameObject _popupContent;
        [SerializeField] private LineUpExchangeManager _manager;
        [CoreInject] private GameTranslator _gameTranslator;

        public void ShopPopup(GameSaveTeamInfo team, GameSaveContenderInfo fromContender)
        {
            // The popup can be opened before injection has filled _gameTranslator, so dependencies
            // are resolved on demand here.
            if (_gameTranslator == null)
                Core.DI.RuntimeDependencyProvider.ResolveMyDependencies(this);

            List<GameSaveContenderInfo> contendersToShow = GetContendersToShow(team, fromContender);

            // The title is the translated nominal position of the contender being replaced.
            _title.text = _gameTranslator.Translate(fromContender.Info.GetPlayerPositionTag());

            foreach (GameSaveContenderInfo contender in contendersToShow)
            {
                GameObject button = Instantiate(_buttonPrefab, Vector3.zero, Quaternion.identity);
                // worldPositionStays is false, so the new button adopts the content container's
                // layout instead of keeping its world placement.
                button.GetComponent<RectTransform>().SetParent(_buttonContent.transform, false);
                LineUpPlayerObj lineUpObj = button.GetComponent<LineUpPlayerObj>();
                lineUpObj.Init(contender, _manager, _gameTranslator);
            }

            _popupContent.SetActive(true);
            // Set after the buttons exist. A candidate click then pairs with this contender in
            // OnContenderToButtonClick.
            _manager.SetContenderFrom(fromContender);
        }

        public void OnCloseBtnClick()
        {
            this.Publish(new Sounds.ButtonClickEvent(true));
            HidePopup();
        }

        public void HidePopup()
        {
            _manager.SetContenderFrom(null);
            _popupContent.SetActive(false);

            // Unity's Destroy defers actual removal until the end of the frame, so childCount and
            // GetChild(i) stay stable while this loop runs.
            int count = _buttonContent.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                Destroy(_buttonContent.transform.GetChild(i).gameObject);
            }
        }

        [CoreRegisterEventHandler(typeof(HardwareBackButtonEvent), false)]
        private void OnHardwareBackButtonEvent(object sender, System.EventArgs arg)
        {
            // Acts only while the popup is visible. Setting Consumed marks the back press as
            // handled by this popup.
            if (_popupContent.activeInHierarchy)
            {
                (arg as HardwareBackButtonEvent).Consumed = true;
                this.Publish(new Sounds.ButtonClickEvent(true));
                HidePopup();
            }
        }

        /// <summary>
        /// Candidate rules depend on the chosen contender's starting area. Stadium: others with the
        /// same nominal position, plus unplaced players of that position. Bullpen: same-position
        /// players on the stadium, all out-of-line players, and all unplaced players. Any other
        /// area: same-position stadium players, all bullpen players, and all unplaced players.
        /// </summary>
        private List<GameSaveContenderInfo> GetContendersToShow(GameSaveTeamInfo team, GameSaveContenderInfo fromContender)
        {
            List<GameSaveContenderInfo> contenders = null;

            bool startingPositionOnStadium = fromContender.IsStartingPositionOnStadium();
            bool startingPositionInBullpen = fromContender.IsStartingPositionOnBullpen();
            ContenderPositionName positionName = fromContender.Info.Position;

            List<GameSaveContenderInfo> allGameContenders = new List<GameSaveContenderInfo>(team.Contenders);
               
            if (startingPositionOnStadium)
            {
                // Here the same-position filter has no area condition, so same-position players
                // from any area are offered.
                contenders = allGameContenders.FindAll(x => x.Info.Position == positionName && x.Id != fromContender.Id);
                contenders.AddRange(GetPlayerWithNoneAndNominalPosition(team, fromContender, positionName));
            }
            else if (startingPositionInBullpen)
            {
                contenders = allGameContenders.FindAll(x => x.Info.Position == positionName && x.IsStartingPositionOnStadium() && x.Id != fromContender.Id);
                contenders.AddRange(allGameContenders.FindAll(x => x.IsStartingPositionOnOutOfLine() && x.Id != fromContender.Id));
                contenders.AddRange(GetPlayersWithNonePosition(team, fromContender));
            }
            else
            {
                contenders = allGameContenders.FindAll(x => x.Info.Position == positionName && x.IsStartingPositionOnStadium() && x.Id != fromContender.Id);
                contenders.AddRange(allGameContenders.FindAll(x => x.IsStartingPositionOnBullpen() && x.Id != fromContender.Id));
                contenders.AddRange(GetPlayersWithNonePosition(team, fromContender));
            }

            return contenders;
        }

        private List<GameSaveContenderInfo> GetPlayersWithNonePosition(GameSaveTeamInfo team, GameSaveContenderInfo fromContender)
        {
            // Every player without a starting position except the chosen contender, regardless of
            // nominal position.
            List<GameSaveContenderInfo> noneContenders = team.NoneStartingPositionContenders.FindAll(x => x.Id != fromContender.Id);
            return noneContenders;
        }

        private List<GameSaveContenderInfo> GetPlayerWithNoneAndNominalPosition(GameSaveTeamInfo team, GameSaveContenderInfo fromContender, ContenderPositionName position)
        {
            List<GameSaveContenderInfo> noneContenders = team.NoneStartingPositionContenders
                                                                .FindAll(x => (x.Id != fromContender.Id) && x.Info.Position == position);
            return noneContenders;
        }
    }
}
