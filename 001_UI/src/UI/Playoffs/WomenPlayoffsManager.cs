/*
 * Switches the women's playoff screen between a match list and a grid of team cells. ShowList
 * enables the list and gives the current stage's matches to MatchList. ShowGrid gathers the
 * PromotionPlayoffsTeam cells under _playoffsContent row by row, then fills them in order with the
 * previous stage's teams up to position 3. IsListShown lets the scene manager tell which view is
 * active.
 */
using System.Collections.Generic;
using Core.Attributes;
using Tournament;
using UnityEngine;

namespace UI.Playoffs
{
    public class WomenPlayoffsManager : PromotionManager
    {
        [SerializeField] private GameObject _list;
        [SerializeField] private GameObject _grid;
        [SerializeField] private MatchList _listManager;

        [SerializeField] private GameObject _playoffsContent;
        private List<PromotionPlayoffsTeam> _playoffsTeamsItems;

        public bool IsListShown()
        {
            return _list.activeInHierarchy;
        }

        public void ShowList()
        {
            // The list is enabled before its items are initialised, and the grid is hidden
            // afterwards.
            _list.SetActive(true);
            InitTableItems();
            _grid.SetActive(false);
        }

        public void ShowGrid()
        {
            _grid.SetActive(true);
            InitGridItems();
            FillPlayoffsTeams();
            _list.SetActive(false);
        }

        void InitGridItems()
        {
            // The cell list is rebuilt on each ShowGrid call, so changes to the grid's children
            // are picked up.
            _playoffsTeamsItems = new List<PromotionPlayoffsTeam>();
            var rowsCount = _playoffsContent.transform.childCount;

            for (var i = 0; i < rowsCount; i++)
            {
                var go = _playoffsContent.transform.GetChild(i).gameObject;
                var itemsCount = go.transform.childCount;

                for (var j = 0; j < itemsCount; j++)
                {
                    // Every child of a row must carry a PromotionPlayoffsTeam component, because
                    // whatever GetComponent returns is stored and used by FillPlayoffsTeams.
                    var item = go.transform.GetChild(j).gameObject.GetComponent<PromotionPlayoffsTeam>();
                    _playoffsTeamsItems.Add(item);
                }
            }
        }

        void FillPlayoffsTeams()
        {
            var teams = TournamentManager.TournamentSaved.GetPreviousStage().GetAllTeamsToPosition(3);
            var playerId = TournamentManager.CompetitionInfo.PlayerTeamId;
            var teamsCount = teams.Count;

            // Team i goes into cell i in row order, so the grid needs at least as many cells as
            // there are teams. With two rows of four cells, up to eight teams fit, and any extra
            // cells are left untouched.
            for (var i = 0; i < teamsCount; i++)
            {
                var gridItem = _playoffsTeamsItems[i];
                var groupTeamInfo = teams[i];
                var teamInfo = TournamentManager.TeamsDataManager.GetTeam(groupTeamInfo.TeamId);
                // Marks the player's team so its cell uses the player colour.
                var isPlayerTeam = teamInfo.Id == playerId;
                
                gridItem.SetData(teamInfo, isPlayerTeam, AssetBundleManager);
            }
        }

        public void InitTableItems()
        {
            var matches = TournamentManager.TournamentSaved.GetCurrentStage().GetAllMatchesInStage();

            _listManager.Init(matches, this, AssetBundleManager, GameTranslator);
        }
    }
}
