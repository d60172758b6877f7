/*
 * When this behaviour wakes, it hands the two serialized teams and the multiplayer flag to the
 * injected GameRules.
 */
using Core;
using Core.Attributes;
using Legacy.TeamsAndContenders;
using Rules;
using UnityEngine;

namespace Match
{
    public class MatchRulesInitializer : CoreBehaviour
    {
        [SerializeField]
        private TeamScript _temaUp;
        [SerializeField]
        private TeamScript _teamDown;

        [SerializeField]
        private bool _isMultiplayer;

        [CoreInject]
        private GameRules _gameRules;

        protected override void OnAwake()
        {
            base.OnAwake();
            // _temaUp is passed as Init's first team and _teamDown as its second.
            _gameRules.Init(_temaUp, _teamDown, _isMultiplayer);
        }
    }
}
