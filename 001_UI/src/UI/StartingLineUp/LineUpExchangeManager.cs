/*
 * Coordinates swapping the starting positions of two players in the player team's line-up. Start
 * initialises every stadium, reserve and out-of-line slot with the team's save info and this
 * manager. A slot click opens the popup, which records the chosen "from" contender through
 * SetContenderFrom. A candidate click in the popup then arrives at OnContenderToButtonClick, which
 * swaps both positions, saves, and raises ContenderExchange so the affected slots update and
 * animate.
 */
using Core;
using Core.Attributes;
using Saveable;
using System;
using System.Collections.Generic;
using TeamsAndContenders.Single;
using UnityEngine;

namespace UI.StartingLineUp
{
    public class LineUpExchangeManager : CoreBehaviour
    {
        [SerializeField] private LineUpExchangePopupManager _choosePopupManager;
        [SerializeField] private LineUpStadiumPlayerObj[] _stadiumPlayers;
        [SerializeField] private LineUpPlayerObj[] _reservePlayers;
        [SerializeField] private LineUpOutOfLinePlayerObj[] _outOfLinePlayers;

        public delegate void OnEventContenderChange(GameSaveContenderInfo fromContender, GameSaveContenderInfo toContender, GameTranslator gameTranslator);
        public event OnEventContenderChange ContenderExchange;

        [CoreInject] private GameSaveManager _gameSaveManager;
        [CoreInject] private GameTranslator _gameTranslator;

        /// <summary>
        /// Counts, per stadium position, how many exchanges have involved a player standing there.
        /// </summary>
        private Dictionary<TeamsAndContenders.Single.ContenderStartingPosition, int> _changesOnStadiumPositionCount = new Dictionary<TeamsAndContenders.Single.ContenderStartingPosition, int>();
        private GameSaveContenderInfo _contenderFrom;

        /// <summary>
        /// Evaluated on every access, so it always reflects the current game save value.
        /// </summary>
        private GameSaveTeamInfo _contenderTeamSaveInfo => _gameSaveManager.CurrentGame.Value.PlayerTeamInfo;

        private void Start()
        {
            foreach (LineUpStadiumPlayerObj stadiumPlayer in _stadiumPlayers)
            {
                stadiumPlayer.Init(_contenderTeamSaveInfo, this, _gameTranslator);
            }

            foreach (LineUpPlayerObj reservePlayer in _reservePlayers)
            {
                reservePlayer.Init(_contenderTeamSaveInfo, this, _gameTranslator);
            }

            foreach (LineUpOutOfLinePlayerObj outline in _outOfLinePlayers)
            {
                outline.Init(_contenderTeamSaveInfo, this, _gameTranslator);
            }
        }

        public void OnContenderFromButtonClick(GameSaveContenderInfo contender)
        {
            _choosePopupManager.ShopPopup(_contenderTeamSaveInfo, contender);
        }

        public void OnContenderToButtonClick(GameSaveContenderInfo contender)
        {
            // The from-contender is copied into a local before HidePopup runs, because HidePopup
            // sets _contenderFrom back to null.
            GameSaveContenderInfo from = _contenderFrom;
            GameSaveContenderInfo to = contender;

            SetChangesOnPositions(from, to);

            _choosePopupManager.HidePopup();

            // Captured before the first call so that the second call receives from's original
            // position. Example: from at A and to at B ends with from at B and to at A.
            TeamsAndContenders.Single.ContenderStartingPosition playerWithoutNextPosition = from.StartingPosition;
            _contenderTeamSaveInfo.OnPlayerStartingPositionChanged(from.Id, to.StartingPosition, _gameSaveManager.CurrentCompetition.Value.Tournament);
            _contenderTeamSaveInfo.OnPlayerStartingPositionChanged(to.Id, playerWithoutNextPosition, _gameSaveManager.CurrentCompetition.Value.Tournament);

            // The game save is written every time. The competition save is written only when a
            // tournament exists.
            _gameSaveManager.CurrentGame.Save();

            if (_gameSaveManager.CurrentCompetition.Value.Tournament != null)
                _gameSaveManager.CurrentCompetition.Save();

            // Raised after saving. Each subscribed slot compares its own contender Id with both
            // arguments to decide whether to change.
            ContenderExchange?.Invoke(from, to, _gameTranslator);
        }

        public void SetContenderFrom(GameSaveContenderInfo contenderFrom)
        {
            _contenderFrom = contenderFrom;
        }

        private void SetChangesOnPositions(GameSaveContenderInfo contenderFrom, GameSaveContenderInfo contenderTo)
        {
            // Only stadium positions are counted; a bench or out-of-line side of the swap adds
            // nothing.
            bool checkFrom = contenderFrom.StartingPosition.IsStadiumPosition();
            bool checkTo = contenderTo.StartingPosition.IsStadiumPosition();

            if (checkFrom)
                AddChangeOnPosition(contenderFrom.StartingPosition);

            if (checkTo)
                AddChangeOnPosition(contenderTo.StartingPosition);
        }

        private void AddChangeOnPosition(TeamsAndContenders.Single.ContenderStartingPosition position)
        {

            // Removing and re-adding amounts to an increment. Example: the first exchange touching
            // position P stores 1, and the next stores 2.
            if (_changesOnStadiumPositionCount.ContainsKey(position))
            {
                int count = _changesOnStadiumPositionCount[position];
                _changesOnStadiumPositionCount.Remove(position);
                _changesOnStadiumPositionCount.Add(position, count + 1);
            }
            else
            {
                _changesOnStadiumPositionCount.Add(position, 1);
            }
        }
    }
}
