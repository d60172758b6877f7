/*
 * Switches a playoffs screen between a match list and a grid of promoted teams, filling each from
 * TournamentManager data. The list is built once, on the first ShowList, by passing the current
 * stage's matches to MatchList. The grid is refilled on every ShowGrid: team slot components are
 * gathered from the grandchildren of two containers, then the previous stage's teams at position 0
 * fill the direct promotion slots and those at positions 1 and 2 fill the playoff slots, in
 * hierarchy order.
 */
using System.Collections.Generic;
using Resources.ResourcesManagement;
using Saveable;
using UnityEngine;

namespace UI.Playoffs
{
    public class PlayoffsManager : PromotionManager
    {
        [SerializeField] private GameObject _list;
        [SerializeField] private GameObject _grid;
        [SerializeField] private MatchList _listManager;

        [SerializeField] private GameObject _directPromoContent;
        [SerializeField] private GameObject _playoffsContent;
        
        private List<PromotionPlayoffsTeam> _directPromoTeamsItems;
        private List<PromotionPlayoffsTeam> _playoffsTeamsItems;
        private bool _tableItemsInitialized;

        /// <summary>
        /// activeInHierarchy is false whenever a parent is inactive, even if _list itself is
        /// active.
        /// </summary>
        public bool IsListShown() => _list.activeInHierarchy;
        
        /// <summary>
        /// Only the first call runs Init, so the match items under the list content are added once.
        /// </summary>
        public void ShowList()
        {
            _list.SetActive(true);
            
            if (!_tableItemsInitialized)
            {
                InitTableItems();
                _tableItemsInitialized = true;
            }
            
            _grid.SetActive(false);
        }

        public void ShowGrid()
        {
            _grid.SetActive(true);
            
            InitGridItems();
            FillDirectPromoTeams();
            FillPlayoffsTeams();
            
            _list.SetActive(false);
        }

        private void InitGridItems()
        {
            // Both lists are recreated on each ShowGrid, so slots are never collected twice. Only
            // the children of each direct child of a container are read, in hierarchy order.
            _directPromoTeamsItems = new List<PromotionPlayoffsTeam>();
            _playoffsTeamsItems = new List<PromotionPlayoffsTeam>();
            
            int childCount = _directPromoContent.transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                GameObject tr = _directPromoContent.transform.GetChild(i).gameObject;
                int childC = tr.transform.childCount;
                for (int j = 0; j < childC; j++)
                {
                    PromotionPlayoffsTeam team = tr.transform.GetChild(j).gameObject.GetComponent<PromotionPlayoffsTeam>();
                    _directPromoTeamsItems.Add(team);
                }
            }
            
            childCount = _playoffsContent.transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                GameObject tr = _playoffsContent.transform.GetChild(i).gameObject;
                int childC = tr.transform.childCount;
                for (int j = 0; j < childC; j++)
                {
                    PromotionPlayoffsTeam team = tr.transform.GetChild(j).gameObject.GetComponent<PromotionPlayoffsTeam>();
                    _playoffsTeamsItems.Add(team);
                }
            }
        }

        private void FillDirectPromoTeams()
        {
            var processPrevious = TournamentManager.TournamentSaved.GetPreviousStage();
            var teamList = processPrevious.GetAllTeamsFromPosition(0, true);
            
            var playerTeamId = TournamentManager.CompetitionInfo.PlayerTeamId;
            
            int count = teamList.Count;
            for (int i = 0; i < count; i++)
            {
                // Slots are matched to teams by index, so the direct promotion container must hold
                // at least as many slots as there are position 0 teams, or this index throws.
                var item = _directPromoTeamsItems[i];
                var team = teamList[i];
                var teamData = TournamentManager.TeamsDataManager.GetTeam(team.TeamId);
                // Marks the player's own team.
                var focused = teamData.Id == playerTeamId;
                item.SetData(teamData, focused, AssetBundleManager);
            }
        }
        
        private void FillPlayoffsTeams()
        {
            var processPrevious = TournamentManager.TournamentSaved.GetPreviousStage();
            var teamList = processPrevious.GetAllTeamsFromPosition(1, true);
            // Position 1 teams take the first playoff slots and position 2 teams follow them.
            teamList.AddRange(processPrevious.GetAllTeamsFromPosition(2, true));
            
            var playerTeamId = TournamentManager.CompetitionInfo.PlayerTeamId;
            
            int count = teamList.Count;
            for (int i = 0; i < count; i++)
            {
                var item = _playoffsTeamsItems[i];
                var team = teamList[i];
                var teamData = TournamentManager.TeamsDataManager.GetTeam(team.TeamId);
                var focused = teamData.Id == playerTeamId;
                item.SetData(teamData, focused, AssetBundleManager);
            }
        }
        
        /// <summary>
        /// Public, but calling it after the first ShowList appends a second set of items under the
        /// list content, since MatchList only adds items.
        /// </summary>
        public void InitTableItems()
        {
            List<TournamentMatchDaySaved> matchesSaved = TournamentManager.TournamentSaved.GetCurrentStage().GetAllMatchesInStage();
            _listManager.Init(matchesSaved, this, AssetBundleManager, GameTranslator);
        }
    }
}
