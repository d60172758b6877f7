/*
 * Shows a tournament statistics panel of individual player rows and the team flag. OnAwake creates
 * fourteen row instances under the row parent, alternating their even flag. ShowStatistics fills
 * them from the current competition's saved statistics, and only then activates the panel and
 * publishes a top-bar event with HideStatistics as its callback. The flag sprite loads
 * asynchronously from the "flags" bundle while the rows are filled.
 */
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Attributes;
using Core.Reflection;
using Legacy.TeamsAndContenders.Stats;
using Resources;
using Resources.ResourcesManagement;
using Saveable;
using UI.Controls;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Table
{
    public class TournamentStatsManager : CoreBehaviour
    {
        [SerializeField] private GameObject _individualStats;
        [SerializeField] private IndividualStatsRow _rowPrefab;
        [SerializeField] private RectTransform _parentForRows;
        [SerializeField] private Image _teamFlag;
        [SerializeField] private ItemEnlarger _itemEnlarger;

        [CoreInject] private GameSaveManager _gameSaveManager;
        [CoreInject] private AssetBundleManager _assetBundleManager;

        [Dispose] private SmartAsset<Sprite> _assetHolder;
        /// <summary>
        /// Filled only by InitRows; PopulateRows writes one statistics entry into each row listed
        /// here.
        /// </summary>
        private readonly List<IndividualStatsRow> _rows = new List<IndividualStatsRow>(14);

        public void ShowStatistics()
        {
            if (!PopulateRows())
                return;

            _individualStats.SetActive(true);
            this.Publish(new Controls.TopBarViewModel.ReloadTopBarEvent("STATISTICS", false, false, null, HideStatistics));
        }

        public void HideStatistics()
        {
            if (_individualStats.activeInHierarchy)
                _individualStats.SetActive(false);
        }

        protected override void OnAwake()
        {
            base.OnAwake();

            InitRows();
        }

        private void InitRows()
        {
            // Rows are built only into an empty parent; if it already has children, _rows stays
            // empty.
            if (_parentForRows.childCount != 0)
                return;

            for (int i = 0; i < 14; i++)
            {
                var row = CreateRow();
                _rows.Add(row);
                // Index 0 counts as even, so the rows alternate starting with an even one.
                row.SetIsEven(i % 2 == 0);
            }
        }

        private IndividualStatsRow CreateRow()
        {
            var row = Instantiate(_rowPrefab, Vector3.zero, Quaternion.identity, _parentForRows);
            // Each new row's LayoutElement is handed to the enlarger, which then enlarges it if
            // possible.
            _itemEnlarger.SetEnlargementElement(row.GetComponent<LayoutElement>());
            _itemEnlarger.EnlargeIfPossible();

            return row;
        }

        private bool PopulateRows()
        {
            TournamentSavedStatistics stats = _gameSaveManager.CurrentCompetition.Value.TournamentSavedStatistics;
            // Missing statistics, or fewer entries than rows, make this return false, and
            // ShowStatistics then does not open the panel.
            if (stats?.TournamentContenderStatistics != null)
            {
                if (stats.TournamentContenderStatistics.Count < _rows.Count)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            // Sorted in place by the index GameSaveContenderInfo gives each starting position, so
            // row order follows starting positions and the saved list itself is reordered.
            stats.TournamentContenderStatistics.Sort((p1, p2) => GameSaveContenderInfo.GetStartingPositionIndexForComparer(p1.ContenderStartingPosition).CompareTo(GameSaveContenderInfo.GetStartingPositionIndexForComparer(p2.ContenderStartingPosition)));

            StartCoroutine(LoadFlag(stats.FlagFileName));

            // Only the first _rows.Count sorted entries are shown; any further entries are
            // ignored.
            for (int i = 0; i < _rows.Count; i++)
                _rows[i].SetDataForTournament(stats.TournamentContenderStatistics[i]);
            return true;
        }

        private IEnumerator LoadFlag(string flagName)
        {
            yield return _assetBundleManager.GetAssetFromBundleAsync<Sprite>("flags", flagName,
                holder =>
                {
                    _assetHolder = holder;
                    _teamFlag.sprite = _assetHolder.Value;
                });
        }
    }
}
