/*
 * Builds the semi-final table on awake and relays score reloads to its rows. It collects the
 * SemiFinalTableRow components from _tableContent's children in sibling order. It then initialises
 * them by index with the current stage's matches. ReloadTableData rebroadcasts a list of updated
 * matches through OnMatchesReload, which each row subscribed to in its Init.
 */
using Core;
using Core.Attributes;
using Saveable;
using Sounds;
using System.Collections.Generic;
using Tournament;
using UI.Controls;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI.SemiFinals
{
    public class SemiFinalsManager : CoreBehaviour
    {
        public delegate void OnEventMatchesReload(List<TournamentMatchDaySaved> matchesToReload);
        public event OnEventMatchesReload OnMatchesReload;

        [SerializeField] private GameObject _tableContent;
        /// <summary>
        /// Public so that rows can read competition info, team data and tournament match data
        /// through it.
        /// </summary>
        [CoreInject] public TournamentManager TournamentManager;

        private List<SemiFinalTableRow> _rows;

        protected override void OnAwake()
        {
            base.OnAwake();
            InitRows();
            InitTable();
        }

        private void InitRows()
        {
            // Child order defines row order. A child without a SemiFinalTableRow contributes a
            // null entry.
            int tableContentCount = _tableContent.transform.childCount;
            _rows = new List<SemiFinalTableRow>(tableContentCount);

            for (int i = 0; i < tableContentCount; i++)
            {
                GameObject contentRowObj = _tableContent.transform.GetChild(i).gameObject;
                _rows.Add(contentRowObj.GetComponent<SemiFinalTableRow>());
            }
        }

        private void InitTable()
        {
            List<TournamentMatchDaySaved> currentStageMatches = TournamentManager.TournamentSaved.GetCurrentStage().GetAllMatchesInStage();
            int matchesCount = currentStageMatches.Count;

            // Matches pair with rows by index. Rows beyond the match count stay uninitialised, and
            // more matches than rows throws on _rows[i].
            for (int i = 0; i < matchesCount; i++)
            {
                SemiFinalTableRow row = _rows[i];
                TournamentMatchDaySaved matchSaved = currentStageMatches[i];
                row.Init(matchSaved, this);
            }
        }

        public void ReloadTableData(List<TournamentMatchDaySaved> matchesToReload)
        {
            OnMatchesReload?.Invoke(matchesToReload);
        }
    }
}
