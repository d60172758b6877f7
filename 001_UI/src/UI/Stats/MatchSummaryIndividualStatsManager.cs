/*
 * Shows a team's flag and a row of set-selection buttons for per-player match statistics. SetTeam
 * loads the flag sprite asynchronously from the "flags" asset bundle by the team's flag name and
 * selects the all-sets view. Each button click publishes a button-click event and makes only the
 * pressed button non-interactable.
 */
using Core;
using Core.Attributes;
using Core.Reflection;
using Resources;
using Resources.ResourcesManagement;
using Sounds;
using States;
using TeamsAndContenders.Single;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Stats
{
    public class MatchSummaryIndividualStatsManager : CoreBehaviour
    {
        [SerializeField] private Image _teamFlag;

        [SerializeField] private Button[] _setsButton;
        [SerializeField] private StatsRow[] _statsRow;

        [CoreInject] private AssetBundleManager _assetBundleManager;

        /// <summary>
        /// Keeps the asset returned by the bundle load; each SetTeam callback overwrites it before
        /// the sprite is read from it.
        /// </summary>
        [Dispose] private SmartAsset<Sprite> _flagHolder;

        public void SetTeam(TeamStateData teamData, Team team)
        {
            StartCoroutine(_assetBundleManager.GetAssetFromBundleAsync<Sprite>("flags", team.FlagName,
                v =>
                {
                    _flagHolder = v;
                    _teamFlag.sprite = _flagHolder.Value;
                }));

            ResetSetsButton(0);
        }

        public void OnAllSetsButtonClick()
        {
            this.Publish(new ButtonClickEvent(true));
            ResetSetsButton(0);
        }

        public void OnSetButtonClick(int set)
        {
            this.Publish(new ButtonClickEvent(true));
            ResetSetsButton(set);
        }

        public void OnSet_1_ButtonClick() { OnSetButtonClick(1); }
        public void OnSet_2_ButtonClick() { OnSetButtonClick(2); }
        public void OnSet_3_ButtonClick() { OnSetButtonClick(3); }
        public void OnSet_4_ButtonClick() { OnSetButtonClick(4); }
        public void OnSet_5_ButtonClick() { OnSetButtonClick(5); }

        /// <summary>
        /// Every button stays clickable except the one at index position. The all-sets view uses 0
        /// and set N uses N, so OnSet_3_ButtonClick disables only _setsButton[3]. A position past
        /// the array end disables none.
        /// </summary>
        private void ResetSetsButton(int position)
        {
            for (int i = 0; i < _setsButton.Length; i++)
            {
                _setsButton[i].interactable = !(i == position);
            }
        }
    }
}
