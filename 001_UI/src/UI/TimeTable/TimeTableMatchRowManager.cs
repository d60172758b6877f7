/*
 * Shows one match inside a day row: both team names in the current language, their flags from the
 * flags asset bundle, and the score text. Its colours depend on whether the match is finished and
 * whether the player's team takes part. Init must be called with the match and the
 * TimeTableManager, which supplies the data managers and the colour set. It paints the row once,
 * then subscribes to MatchesReload so later updates repaint only rows whose match id is in the
 * reloaded list.
 */
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Reflection;
using Localization;
using Resources;
using Resources.ResourcesManagement;
using Rules;
using Saveable;
using Tournament;
using UnityEngine;
using UnityEngine.UI;

namespace UI.TimeTable
{
    public class TimeTableMatchRowManager : CoreBehaviour
    {
        [SerializeField]        
        private Text _matchTeamFirstName;
        [SerializeField]        
        private Text _matchTeamSecondName;
        [SerializeField]        
        private Image _matchTeamFirstFlag;
        [SerializeField]        
        private Image _matchTeamSecondFlag;
        [SerializeField]        
        private Text _points;

        [SerializeField]        
        private Image _pointsBackground;

        [SerializeField]
        private Image _teamFirstNameBackground;

        [SerializeField]
        private Image _teamSecondNameBackground;

        [Dispose]
        private List<SmartAsset<Sprite>> _flagsHolder = new List<SmartAsset<Sprite>>(2);

        private TimeTableColorSet _colorSet;
        private TimeTableManager _timeTableManager;
        private TournamentMatchDaySaved _matchSaved;
        /// <summary>
        /// Position of this row within its day, counted from zero. TimeTableDayRowManager restarts
        /// it for every day, so the light/dark alternation also restarts each day.
        /// </summary>
        int _rowId;

        public void Init(TournamentMatchDay match, int rowId, TimeTableManager tableManager)
        {
            _rowId = rowId;
            _timeTableManager = tableManager;
            // The saved match (score, completion, team ids) is looked up by the static match's id,
            // and all later painting reads this object.
            _matchSaved = _timeTableManager.TournamentManager.TournamentSaved.GetMatchById(match.MatchId);
            _colorSet = _timeTableManager.ColorSet;

            SetInitData();
            SetScoreData();
            _timeTableManager.MatchesReload += OnMatchesReload;
        }

        private void OnMatchesReload(List<TournamentMatchDaySaved> matchesToReload)
        {
            // Only the match id is compared. SetScoreData re-reads this row's own _matchSaved, so
            // the reloaded list acts just as a filter.
            var match = matchesToReload.Find(m => m.MatchId == _matchSaved.MatchId);
            if (match != null)
                SetScoreData();
        }

        private void SetInitData()
        {
            TeamInfo teamFirst = _timeTableManager.TeamsDataManager.GetTeam(_matchSaved.FirstTeamId);
            TeamInfo teamSecond = _timeTableManager.TeamsDataManager.GetTeam(_matchSaved.SecondTeamId);
            // Any language other than Polish shows the English names.
            var polishNames = LanguagesManager.CurrentLanguage == GameLanguage.PL;
            _matchTeamFirstName.text = polishNames?teamFirst.PolishName: teamFirst.EnglishName;
            _matchTeamSecondName.text = polishNames ? teamSecond.PolishName : teamSecond.EnglishName;
            StartCoroutine(LoadFlags(teamFirst, teamSecond));
        }

        /// <summary>
        /// The second flag request starts only after the first yield returns, so the flags load one
        /// after the other. Each callback stores the asset and assigns its sprite.
        /// </summary>
        private IEnumerator LoadFlags(TeamInfo firstTeam, TeamInfo secondTeam)
        {
            yield return _timeTableManager.AssetBundleManager.GetAssetFromBundleAsync<Sprite>("flags",  firstTeam.FlagFileName, 
                                                    (SmartAsset<Sprite> smart) =>
                                                        {
                                                            _flagsHolder.Add(smart);
                                                            _matchTeamFirstFlag.sprite = smart.Value;
                                                        });

            yield return _timeTableManager.AssetBundleManager.GetAssetFromBundleAsync<Sprite>("flags",  secondTeam.FlagFileName, 
                                                    (SmartAsset<Sprite> smart) =>
                                                        {
                                                            _flagsHolder.Add(smart);
                                                            _matchTeamSecondFlag.sprite = smart.Value;
                                                        });
        }

        /// <summary>
        /// Finished matches get the ended background on all three parts, and the win or lost text
        /// colour chosen only by FirstTeamWon. Unfinished matches with the player's team use the
        /// player background and mark the player's name. Unfinished matches without that team use
        /// light backgrounds on even rows and dark on odd, e.g. rowId 0 light, 1 dark, 2 light.
        /// </summary>
        private void SetScoreData()
        {
            int tournamentTeamId = _timeTableManager.TournamentManager.CompetitionInfo.PlayerTeamId;
            
            _points.text = _matchSaved.GetDisplayScore(":", "VS");
            if (_matchSaved.MatchCompleted)
            {
                _teamFirstNameBackground.color = _colorSet.MatchEndedBackgroundColor;
                _teamSecondNameBackground.color = _colorSet.MatchEndedBackgroundColor;

                _matchTeamFirstName.color = _matchSaved.FirstTeamWon ? _colorSet.MatchEndedWinTextColor : _colorSet.MatchEndedLostTextColor;
                _matchTeamSecondName.color = !_matchSaved.FirstTeamWon ? _colorSet.MatchEndedWinTextColor : _colorSet.MatchEndedLostTextColor;

                _points.color = _colorSet.MatchEndedWinTextColor;
                _pointsBackground.color = _colorSet.MatchEndedBackgroundColor;
            }
            else
            {
                _teamFirstNameBackground.color = _colorSet.PlayerBackgroundColor;
                _teamSecondNameBackground.color = _colorSet.PlayerBackgroundColor;
                _pointsBackground.color = _colorSet.PlayerBackgroundColor;

                if (_matchSaved.FirstTeamId == tournamentTeamId)
                {
                    _matchTeamFirstName.color = _colorSet.PlayerTeamTextColor;
                    _matchTeamSecondName.color = _colorSet.OtherTeamTextColor;
                }
                else if(_matchSaved.SecondTeamId == tournamentTeamId)
                {
                    _matchTeamFirstName.color = _colorSet.OtherTeamTextColor;
                    _matchTeamSecondName.color = _colorSet.PlayerTeamTextColor;
                }
                else
                {
                    _teamFirstNameBackground.color = _rowId % 2 == 0 ? _colorSet.LightBackgroundColor : _colorSet.DarkBackgroundColor;
                    _teamSecondNameBackground.color = _rowId % 2 == 0 ? _colorSet.LightBackgroundColor : _colorSet.DarkBackgroundColor;
                    _pointsBackground.color = _rowId % 2 == 0 ? _colorSet.LightBackgroundColor : _colorSet.DarkBackgroundColor;
                    
                    _matchTeamFirstName.color = _colorSet.OtherTeamTextColor;
                    _matchTeamSecondName.color = _colorSet.OtherTeamTextColor;
                }
            }
        }
    }
}
