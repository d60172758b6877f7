/*
 * Shows the international teams for the gender in the currentGender scene parameter as slots in a
 * horizontally snapping scroll view. Init reads the teams and starts a coroutine that loads every
 * sprite from the flags bundle. The bundle callback keeps the sprites, released through the
 * Dispose attribute, and only then creates one slot per team and refreshes the layout. Each slot
 * gets the flag whose sprite name equals the team's FlagFileName. Clicking a slot scrolls to its
 * page unless a scroll is running or that page is already shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Attributes;
using Core.Reflection;
using Gender;
using Resources;
using Resources.ResourcesManagement;
using Saveable;
using UI;
using UI.Controls;
using UI.SelectTeam;
using UnityEngine;
using UnityEngine.UI;

namespace TeamEdit
{
    public class TeamsEditTeamSlotManager : CoreBehaviour
    {
        [SerializeField]
        private Text _topBarTitle;

        [SerializeField]
        private HorizontalScrollSnapScaler _scrollSnap;

        [SerializeField]
        private TeamSlot _teamSlotPrefab;

        [SerializeField]
        private RectTransform _rectTransform;

        [CoreInject]
        private TeamsDataManager _teamsDataManager;

        [CoreInject]
        private GameTranslator _gameTranslator;

        [CoreInject]
        private AssetBundleManager _assetBundleManager;

        [Dispose]
        private List<SmartAsset<Sprite>> _spritesHolder;

        private List<TeamSlot> _slots;

        public List<TeamInfo> Teams { get; private set; }

        public void Init()
        {
            // The parameter must hold a GenderType for this unboxing cast to succeed.
            var selectedGender = (GenderType)CoreSceneManager.GetParam("currentGender");
            Teams = _teamsDataManager.GetInternationalTeams(selectedGender);
            StartCoroutine(LoadFlags());
        }

        private System.Collections.IEnumerator LoadFlags()
        {
            // Teams is ready as soon as Init returns, but slots exist only after this callback
            // runs.
            yield return _assetBundleManager.GetAllAssetsFromBundleAsync<Sprite>("flags", (assets) =>
            {
                _spritesHolder = assets;
                InitTeams();
            });
        }

        private void InitTeams()
        {
            _slots = new List<TeamSlot>(Teams.Count);
            foreach (var teamInfo in Teams)
            {
                _slots.Add(CreateTeamSlot(teamInfo));
            }
            _scrollSnap.UpdateLayout();
        }

        private TeamSlot CreateTeamSlot(TeamInfo team)
        {
            var teamSlot = Instantiate(_teamSlotPrefab, Vector3.zero, Quaternion.identity);
            // Slots go under the content transform and are then registered with the scroll snap,
            // in team order.
            teamSlot.GetComponent<RectTransform>().SetParent(_rectTransform);
            // Matching is by exact sprite name; a team without a matching flag is given a null
            // sprite.
            teamSlot.InitForTeam(team, _spritesHolder.FirstOrDefault(s => s.Value.name == team.FlagFileName)?.Value, true);
            _scrollSnap.AddChild(teamSlot.gameObject);
            return teamSlot;
        }
        
        
        [CoreRegisterEventHandler(typeof(TeamSlotClickedEvent))]
        private void OnTeamSlotClickedEvent(object sender, EventArgs arg)
        {
            var clickedEvent = arg as TeamSlotClickedEvent;

            // Clicks are ignored while the scroll is still animating.
            if (this._scrollSnap.Lerp)
            {
                return;
            }

            var slotIndex = this._slots.IndexOf(clickedEvent.TeamSlot);
            // Nothing happens for a slot not in the list or for the page already shown.
            if (slotIndex == -1 || this._scrollSnap.CurrentPage == slotIndex)
            {
                return;
            }

            // A slot's list index equals its page, since slots were added to the scroll snap in
            // the same order.
            this._scrollSnap.GoToScreen(slotIndex, true);
        }
    }
}
