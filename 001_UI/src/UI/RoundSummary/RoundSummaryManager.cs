/*
 * Reads the previous tournament stage and its phase on awake, and from the phase sets how many
 * teams qualify straight from each group and how many best runners-up join them. The scene manager
 * calls GetQualifiedTeams before PopulateContent, because PopulateContent lays out the list that
 * GetQualifiedTeams builds. It then calls AddAchievement. The same phase also decides the top bar
 * title and the next scene. CheckGameOver tells whether the game-over popup is still due.
 */
using Achievements;
using Analytics;
using Core;
using Core.Attributes;
using Resources.ResourcesManagement;
using Saveable;
using System.Collections.Generic;
using System.Linq;
using TeamsAndContenders;
using TeamsAndContenders.Single;
using Tournament;
using UI.Playoffs;
using UnityEngine;

namespace UI.RoundSummary
{
    public class RoundSummaryManager : CoreBehaviour
    {
        [SerializeField] private GameObject _teamPrefab;

        [SerializeField] private GameObject _horizontalRowPrefab;

        [CoreInject] private TournamentManager _tournamentManager;

        [CoreInject] private GameTranslator _gameTranslator;

        [CoreInject] private TeamsDataManager _teamsDataManager;

        [CoreInject] private GameSaveManager _gameSaveManager;

        [CoreInject] private AssetBundleManager _assetBundleManager;

        [CoreInject] private AchievementsManager _achievementsManager;

        private TournamentPhase _tournamentPhase;

        private TournamentStageSaved _tournamentStageSaved;

        private List<TournamentGroupTeamInfo> _qualifiedTeams;

        /// <summary>
        /// Count of top entries taken from each group, in the order the group lists them.
        /// </summary>
        private int _qualifiedTeamsNumberForGroup;
        /// <summary>
        /// Count of second-placed teams, ranked across all groups, that qualify in addition.
        /// </summary>
        private int _qualifiedTeamsNumberBestSecond;

        protected override void OnAwake()
        {
            base.OnAwake();

            SetCurrentStageAndPhase();
            SetQualifiedTeamsNumber();
        }

        private void SetCurrentStageAndPhase()
        {
            _tournamentStageSaved = _tournamentManager.TournamentSaved.GetPreviousStage();
            _tournamentPhase = _tournamentManager.TournamentData.GetStageById(_tournamentStageSaved.StageId).Phase;
        }

        private void SetQualifiedTeamsNumber()
        {
            switch (_tournamentPhase)
            {
                // First round: four per group and no runners-up.
                case TournamentPhase.RoundFirst:
                    _qualifiedTeamsNumberForGroup = 4;
                    _qualifiedTeamsNumberBestSecond = 0;
                    break;
                // Second and third rounds: each group winner plus the two best runners-up; for
                // example, 4 groups give 4 + 2 = 6 teams.
                case TournamentPhase.RoundSecond:
                case TournamentPhase.RoundThird:
                    _qualifiedTeamsNumberForGroup = 1;
                    _qualifiedTeamsNumberBestSecond = 2;
                    break;
                // Any other phase qualifies nobody, so the list stays empty.
                default:
                    _qualifiedTeamsNumberForGroup = 0;
                    _qualifiedTeamsNumberBestSecond = 0;
                    break;
            }
        }

        public bool CheckGameOver()
        {
            bool isGameOver = _tournamentManager.IsGameOver();
            // Stays true only until the scene manager marks the popup as shown, so the popup
            // appears once per competition.
            bool gameOverIsNotShown = !_tournamentManager.CompetitionInfo.GameOverPopupHasBeenShown;

            return isGameOver && gameOverIsNotShown;
        }

        public string GetTopBarTitle()
        {
            switch (_tournamentPhase)
            {
                case TournamentPhase.RoundFirst:
                    return string.Format(_gameTranslator.Translate("ROUND_COUNT"), 1);

                case TournamentPhase.RoundSecond:
                    return string.Format(_gameTranslator.Translate("ROUND_COUNT"), 2);

                case TournamentPhase.RoundThird:
                    return string.Format(_gameTranslator.Translate("ROUND_COUNT"), 3);

                default:
                    return string.Empty;
            }
        }

        public void GetQualifiedTeams()
        {
            _qualifiedTeams = new List<TournamentGroupTeamInfo>();
            List<TournamentGroupTeamInfo> teamsInSecondPlace = new List<TournamentGroupTeamInfo>();

            // The order of TeamsInfo is treated as the standings: the first entries qualify, and
            // index 1 is taken as second place.
            foreach (TournamentGroupSaved group in _tournamentStageSaved.Groups)
            {
                List<TournamentGroupTeamInfo> specificGroupTeamsSorted = new List<TournamentGroupTeamInfo>(group.TeamsInfo);

                // Keeps only the first N entries; for example, a 6-team group with N = 4 becomes
                // RemoveRange(4, 2).
                specificGroupTeamsSorted.RemoveRange(_qualifiedTeamsNumberForGroup, specificGroupTeamsSorted.Count - _qualifiedTeamsNumberForGroup);
                _qualifiedTeams.AddRange(specificGroupTeamsSorted);

                // A one-team group has no runner-up. In the first round, runners-up are still
                // collected, but they are not used because the best-second count is 0.
                if (group.TeamsInfo.Count > 1)
                {
                    teamsInSecondPlace.Add(group.TeamsInfo[1]);
                }
            }

            if (_qualifiedTeamsNumberBestSecond != 0)
            {
                _qualifiedTeams.AddRange(GetQualifiedTeamsForSecondPosition(teamsInSecondPlace));
            }
        }

        private List<TournamentGroupTeamInfo> GetQualifiedTeamsForSecondPosition(List<TournamentGroupTeamInfo> secondPlaceTeams)
        {
            List<TournamentGroupTeamInfo> qualifiedTeams = new List<TournamentGroupTeamInfo>();

            IComparer<TournamentGroupTeamInfo> comparer = new WorldChampionship2018Comparer();
            // Ranks the runners-up with the comparer and keeps the first N; for example, 4
            // runners-up with N = 2 gives RemoveRange(2, 2).
            qualifiedTeams = secondPlaceTeams.OrderBy(x => x, comparer).ToList();
            qualifiedTeams.RemoveRange(_qualifiedTeamsNumberBestSecond, qualifiedTeams.Count - _qualifiedTeamsNumberBestSecond);

            return qualifiedTeams;
        }

        public void PopulateContent(GameObject content)
        {
            List<GameObject> horizontalParentContainers = new List<GameObject>();

            // Rows hold two teams each, rounded up, so 7 teams need 4 rows and the last row holds
            // one team.
            int horizontalContainersNecessary = Mathf.CeilToInt(_qualifiedTeams.Count / 2.0f);

            for (int i = 0; i < horizontalContainersNecessary; i++)
            {
                horizontalParentContainers.Add(Instantiate(_horizontalRowPrefab, content.transform));
            }

            int indexer = 0;

            foreach (TournamentGroupTeamInfo qualifiedTeam in _qualifiedTeams)
            {
                TeamInfo team = _teamsDataManager.GetTeam(qualifiedTeam.TeamId);
                // indexer / 2 places teams 0 and 1 in row 0, teams 2 and 3 in row 1, and so on.
                PromotionPlayoffsTeam teamObject = Instantiate(_teamPrefab, horizontalParentContainers[indexer / 2].transform).GetComponent<PromotionPlayoffsTeam>();
                bool isPlayerTeam = team.Id == _tournamentManager.CompetitionInfo.PlayerTeamId;
                teamObject.SetData(team, isPlayerTeam, _assetBundleManager);
                indexer++;
            }
        }

        public SceneName GetNextScene()
        {
            // The third round leads to the semi-final; every other phase returns to the table.
            if (_tournamentPhase == TournamentPhase.RoundThird)
            {
                return SceneName.SemiFinal;
            }
            else
            {
                return SceneName.Table;
            }
        }

        public void AddAchievement()
        {
            // Re-reads the previous stage and awards the achievement when the player's team is
            // among the first-placed teams of any of its groups.
            List<TournamentGroupTeamInfo> topTeams = _tournamentManager.TournamentSaved.GetPreviousStage().GetAllTeamsFromPosition(Tabela.GroupSystem.TablePosition.First);
            int playerId = _tournamentManager.CompetitionInfo.PlayerTeamId;
            if (topTeams.Find(x => x.TeamId == playerId) != null)
            {
                DifficultyLevel difficultyLevel = _tournamentManager.CompetitionInfo.DifficultyLevel;
                AchievementInfo info = AchievementInfo.CreatePromotionFromGroup(
                    _tournamentManager.CompetitionInfo.CompetitionType,
                    difficultyLevel, 1, _tournamentManager.TeamsDataManager.GetTeam(playerId).GenderType);
                _achievementsManager.OnAchievementEvent(info);
            }
        }
    }
}
