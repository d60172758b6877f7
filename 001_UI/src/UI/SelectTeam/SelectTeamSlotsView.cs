/*
 * Builds and tracks one TeamSlot per team inside a horizontal scroll snap. When the bound Teams
 * list is set, a coroutine loads all flag sprites from the "flags" bundle, then creates the slots
 * in list order. Because of that order, a scroll page index, a slot index and a Teams index all
 * refer to the same team. Page changes go to the view model, clicks on slots move the snap, and
 * the flag sprite holders are disposed with the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.Reflection;
using MVVM;
using Resources;
using Saveable;
using UI.Controls;
using UnityEngine;
using UnityEngine.UI;

namespace UI.SelectTeam
{
    public class SelectTeamSlotsView : View<SelectTeamSlotsViewModel>
    {
        [SerializeField]
        private GameObject _teamSlotPrefab;

        [SerializeField]
        private HorizontalScrollSnapScaler _scrollSnap;

        [SerializeField]
        private RectTransform _slotsParent;

        private List<TeamSlot> _slots;


        [Dispose]
        private List<SmartAsset<Sprite>> _flagsSpritesHolders;


        /// <summary>
        /// The argument is matched against team ids, not slot positions. Nothing happens when no
        /// slot has that id.
        /// </summary>
        public void SetPadlockInvisibleWithAnim(int index)
        {
            GetSlotForTeamById(index)?.SetPadlockInvisible(true, null);
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            _scrollSnap.OnSelectionPageChangedEvent.AddListener(OnSelectedPageChange);
        }

        /// <summary>
        /// The page index equals the slot index, because LoadSlots adds slots in Teams order.
        /// </summary>
        private void OnSelectedPageChange(int index)
        {
            ViewModel.SelectTeamBySlotId(index);
        }

        protected override void BeforeDispose()
        {
            base.BeforeDispose();
            _flagsSpritesHolders?.ForEach(e =>
            {
                e?.Dispose();
            });
        }

        [PropertyBind]
        public List<TeamInfo> Teams
        {
            get { return ViewModel.Teams; }
            set
            {
                StartCoroutine(LoadSlots(value));
            }
        }

        /// <summary>
        /// Slot creation waits until the flag sprites have arrived. _slots stays null until this
        /// coroutine passes the bundle load, so id lookups need it to have run first.
        /// </summary>
        private IEnumerator LoadSlots(List<TeamInfo> teams)
        {
            yield return ViewModel.AssetBundleManager.GetAllAssetsFromBundleAsync<Sprite>("flags", v =>
            {
                _flagsSpritesHolders = v;
            });

            _slots = new List<TeamSlot>(teams.Count);
            foreach (TeamInfo team in teams)
            {
                _slots.Add(CreateTeamSlot(team));
            }

            _scrollSnap.UpdateLayout();
        }

        [PropertyBind]
        public List<TeamProduct> TeamProducts { get; private set; }

        [PropertyBind]
        private TeamSlotClickedEvent _teamSlotClickedEvent
        {
            get { return null; }
            set
            {
                // Clicks are ignored while the snap is still moving. A click on an unknown slot or
                // on the page already shown also does nothing.
                if (_scrollSnap.Lerp)
                {
                    return;
                }

                int index = _slots.IndexOf(value.TeamSlot);

                if (index == -1 || _scrollSnap.CurrentPage == index)
                    return;

                _scrollSnap.GoToScreen(index, true);
            }
        }

        /// <summary>
        /// TeamProducts must already hold a product whose Pr_Id matches the team, because its lock
        /// flag decides whether the slot starts unlocked.
        /// </summary>
        private TeamSlot CreateTeamSlot(TeamInfo team)
        {
            TeamProduct teamProduct = TeamProducts.Find(t => t.Pr_Id == team.Id);

            var g = Instantiate(_teamSlotPrefab, Vector3.zero, Quaternion.identity, _slotsParent);
            var slot = g.GetComponent<TeamSlot>();
            slot.InitForTeam(team,
            _flagsSpritesHolders.FirstOrDefault(f => f.Value.name == team.FlagFileName)?.Value, !teamProduct.Pr_IsLock);
            _scrollSnap.AddChild(g);
            return slot;
        }

        public TeamSlot GetSlotForTeamById(int teamId)
        {
            return _slots.Find(t => t.TeamInfo.Id == teamId);
        }

        public int GetIndexOfTeamById(int teamId)
        {
            return _slots.IndexOf(GetSlotForTeamById(teamId));
        }

    }
}
