/*
 * Shows both teams' names, current points and won-set indicators during a match, reading all
 * values from the injected game rules. Start fills in the initial values if the rules already
 * report the game loaded; otherwise the game-loaded event does it. After that, point events
 * rewrite the score texts, one of them after a half-second delay. A set win redraws the set
 * indicators and sets both scores back to zero.
 */
using System;
using System.Collections;
using Core;
using Core.Attributes;
using Localization;
using Match.InGameEvents;
using Rules;
using UnityEngine;
using UnityEngine.UI;

namespace Legacy.TeamsAndContenders
{
    public class MatchDetailsScript : CoreBehaviour
    {
        [SerializeField] private Text _teamUpName;
        [SerializeField] private Text _teamDownName;
        [SerializeField] private Text _teamUpScore;
        [SerializeField] private Text _teamDownScore;
        /// <summary>
        /// One image per set: for a team that has won N sets, the first N images are enabled.
        /// </summary>
        [SerializeField] private Image[] _teamUpSetsIndicator;
        [SerializeField] private Image[] _teamDownSetsIndicator;

        [CoreInject] private GameRules _gameRules;

        #region Event Methods

        [CoreRegisterEventHandler(typeof(GameLoadedEvent), false)]
        private void OnGameLoadedEvent(object sender, EventArgs arg)
        {
            SetInitData();
        }

        [CoreRegisterEventHandler(typeof(TeamScoredSetEvent), false)]
        private void OnTeamScoredSetEvent(object sender, EventArgs arg)
        {
            TeamScoredSetEvent scoreEvt = arg as TeamScoredSetEvent;

            // Redraws both teams' set indicators, then writes 0 to both score texts for the new
            // set.
            UpdateScoredSetIndicator(scoreEvt.Points.PointsInfo.TeamUpSets, true);
            UpdateScoredSetIndicator(scoreEvt.Points.PointsInfo.TeamDownSets, false);

            UpdateTeamPoints(0, true);
            UpdateTeamPoints(0, false);
        }

        [CoreRegisterEventHandler(typeof(TeamScoredPointEvent), false)]
        private void OnTeamScoredPointEvent(object sender, EventArgs arg)
        {
            TeamScoredPointEvent pointEvt = arg as TeamScoredPointEvent;

            // Each score text changes only after a 0.5 s wait; one coroutine runs per team, so
            // both texts update together.
            StartCoroutine(CoroutineUpdateTeamPoints(pointEvt.GameRulesPoints.PointsInfo.TeamUpPoints, true));
            StartCoroutine(CoroutineUpdateTeamPoints(pointEvt.GameRulesPoints.PointsInfo.TeamDownPoints, false));
        }

        [CoreRegisterEventHandler(typeof(TeamScoredPointUpdateEvent), false)]
        private void OnTeamScoredPointUpdateEvent(object sender, EventArgs arg)
        {
            TeamScoredPointUpdateEvent pointsUpdateEvt = arg as TeamScoredPointUpdateEvent;

            // Unlike the scored-point event, this writes the new points at once, with no delay.
            UpdateTeamPoints(pointsUpdateEvt.Points.PointsInfo.TeamUpPoints, true);
            UpdateTeamPoints(pointsUpdateEvt.Points.PointsInfo.TeamDownPoints, false);
        }

        #endregion

        #region Unity Methods

        private void Start()
        {
            // If the game is not loaded yet, the texts stay unset until the game-loaded event
            // calls SetInitData.
            if (_gameRules.GameLoaded)
            {
                SetInitData();
            }
        }

        private void SetInitData()
        {
            _teamUpScore.text = _gameRules.PointRules.PointsInfo.TeamUpPoints.ToString();
            _teamDownScore.text = _gameRules.PointRules.PointsInfo.TeamDownPoints.ToString();

            UpdateScoredSetIndicator(_gameRules.PointRules.PointsInfo.TeamUpSets, true);
            UpdateScoredSetIndicator(_gameRules.PointRules.PointsInfo.TeamDownSets, false);

            SetTeamName();
        }

        #endregion

        private void SetTeamName()
        {
            // Uses the English name when the current language is English and the Polish name for
            // any other language.
            _teamUpName.text = (LanguagesManager.CurrentLanguage == GameLanguage.ENG)
                ? _gameRules.TeamUp.TeamInfo.Team.EnglishName
                : _gameRules.TeamUp.TeamInfo.Team.PolishName;
            _teamDownName.text = (LanguagesManager.CurrentLanguage == GameLanguage.ENG)
                ? _gameRules.TeamDown.TeamInfo.Team.EnglishName
                : _gameRules.TeamDown.TeamInfo.Team.PolishName;
        }

        /// <summary>
        /// The value written is the one captured when the event arrived, not one read again after
        /// the wait.
        /// </summary>
        private IEnumerator CoroutineUpdateTeamPoints(int vrpPoints, bool vrpIsTeamUp)
        {
            yield return new WaitForSeconds(0.5f);

            UpdateTeamPoints(vrpPoints, vrpIsTeamUp);
        }

        private void UpdateTeamPoints(int points, bool isTeamUp)
        {
            if (isTeamUp)
            {
                _teamUpScore.text = points.ToString();
            }
            else
            {
                _teamDownScore.text = points.ToString();
            }
        }

        private void UpdateScoredSetIndicator(int sets, bool isTeamUp)
        {
            Image[] teamSetsIndicator = isTeamUp ? _teamUpSetsIndicator : _teamDownSetsIndicator;
            // Enables the first sets images and disables the rest. For example, sets = 2 with
            // three images shows 0 and 1 and hides 2. A value of 0 or less hides all of them, and
            // a value above the array length shows all of them.
            for (int i = 0; i < teamSetsIndicator.Length; i++)
            {
                teamSetsIndicator[i].enabled = i < sets;
            }
        }
    }
}
