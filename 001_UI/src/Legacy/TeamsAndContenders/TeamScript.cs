/*
 * Assembles a team when Unity wakes it. It picks the saved team info by IsTeamUp, binds every
 * contender object to its saved entry, and initialises the sibling controllers. It then fills the
 * six on-court slots from the starting ids and raises OnTeamInitFinished. The order in OnAwake
 * matters: TeamInfo must exist before InitAllPlayers reads it, and InitTeam relies on Change,
 * which InitTeamComponents initialises first. The lookup helpers at the end work on Contenders and
 * CurrentlyPlayingPlayers for the position sets and the other controllers.
 */
using System;
using Core;
using UnityEngine;
using Rules;
using Core.Attributes;
using Development.Logging;
using System.Linq;
using ClientNetworkLayer.Logic;
using Multi;

namespace Legacy.TeamsAndContenders
{
    /// <summary>
    /// RequireComponent makes Unity add these components to the same GameObject. The matching
    /// serialized fields below still have to be assigned for the OnInit calls to reach them.
    /// </summary>
    [RequireComponent(typeof(TeamServePositions))]
    [RequireComponent(typeof(TeamCelebrationScript))]
    [RequireComponent(typeof(TeamPositionController))]
    [RequireComponent(typeof(TeamChangeController))]
    [RequireComponent(typeof(TeamStrengthValues))]
    public class TeamScript : CoreBehaviour
    {
        public delegate void TeamInitFinished(TeamScript team);

        [SerializeField] private BoxCollider _globalZoneCollider;
        [SerializeField] public TeamServePositions ServePositions;
        [SerializeField] public TeamCelebrationScript Celebration;
        [SerializeField] public TeamPositionController Positions;
        [SerializeField] public TeamChangeController Change;
        [SerializeField] public TeamChallengeDecision ChallengeDecision;
        [SerializeField] public TeamStrengthValues TeamStrengthValues;

        public bool IsBotAI;

        public int TeamId => TeamInfo.Id;
        public Saveable.GameSaveTeamInfo TeamInfo { get; private set; }

        public ContenderScript[] Contenders;
        public ContenderScript[] CurrentlyPlayingPlayers { get; internal set; }

        public TeamGamePlayController GamePlayController;
        public TeamPlayBlockController BlockController;

        public ArenaZones.ZoneController Zone;

        public bool IsTeamUp;
        public bool TeamReadyForNextPlayAfterChange { get; set; }
        public bool TeamInitiated { get; private set; }
        public bool IsOurTeam => _multiplayerMatchCache.ChosenTeamId == TeamId;

        public event TeamInitFinished OnTeamInitFinished;

        private Vector3[] _startContendersPositions;

        /// <summary>
        /// OnAwake reads _gameRules straight away, so injection has to be complete before OnAwake
        /// runs.
        /// </summary>
        [CoreInject] private GameRules _gameRules;
        [CoreInject] private OutgoingClientRequestsQueue _outgoingClientRequestsQueue;
        [CoreInject] private MultiplayerMatchCache _multiplayerMatchCache;

        protected override void OnAwake()
        {
            base.OnAwake();

            // Six on-court slots, one per rotation index used by the position sets.
            CurrentlyPlayingPlayers = new ContenderScript[6];

            // IsTeamUp must already be set, as a serialized field, when Awake runs: the upper team
            // uses the opponent's saved info and the lower team uses the player's.
            TeamInfo = IsTeamUp
                ? _gameRules.SavedGame.Value.OpponentTeamInfo
                : _gameRules.SavedGame.Value.PlayerTeamInfo;

            InitAllPlayers();
            InitTeamComponents();
            InitTeam();
        }

        private void InitTeamComponents()
        {
            TeamStrengthValues.OnInit(this);
            // The controller is given the other team as its opponent: the upper team gets TeamDown
            // and the lower team gets TeamUp.
            GamePlayController?.Init(this, _gameRules.RulesInfo, IsTeamUp ? _gameRules.TeamDown : _gameRules.TeamUp);

            Zone?.OnInit(this);

            // These two components are optional. Their initialisation is skipped when they are not
            // assigned.
            if (BlockController != null) BlockController.OnInit(this);
            if (ChallengeDecision != null) ChallengeDecision.OnInit(this);

            ServePositions.OnInit(this);
            Celebration.OnInit(this);
            Positions.OnInit(this);
            Change.OnInit(this);
        }

        private void InitAllPlayers()
        {
            // With no contender objects, binding is skipped, but InitTeam still runs afterwards.
            if (Contenders == null || Contenders.Length == 0) return;

            var index = 0;
            var teamContenders = TeamInfo.Contenders;
            foreach (var contender in Contenders)
            {
                // Contender objects are paired with saved entries by order: Contenders[i] gets
                // TeamInfo.Contenders[i]. The saved list therefore needs at least as many entries
                // as there are objects.
                var contenderInfo = teamContenders[index++];
                contender.InitFromTeam(this, contenderInfo);
                contender.SetGlobalZone(_globalZoneCollider);
                // Every contender starts inactive. SetCurrentlyPlayingPlayersViaId turns the
                // starting six back on.
                contender.gameObject.SetActive(false);
            }
        }

        private void InitTeam()
        {
            // The starting ids depend on whether the saved match has already started.
            var playersId = Change.GetPlayersIdStartingMatch(_gameRules.SavedGame.Value.MatchStarted);
            SetCurrentlyPlayingPlayersViaId(playersId);

            for (var i = 0; i < CurrentlyPlayingPlayers.Length; i++)
            {
                var player = CurrentlyPlayingPlayers[i];
                // Costume and saved position are restored only for a match already in progress. In
                // a fresh match, players keep their scene positions.
                if (_gameRules.SavedGame.Value.MatchStarted)
                {
                    player.Costume.UpdateCostume();
                    player.transform.position = player.ContenderInfo.CurrentPosition;
                }
            }

            // Late subscribers miss this event, so they should check TeamInitiated first.
            TeamInitiated = true;
            OnTeamInitFinished?.Invoke(this);
        }

        public void SetCurrentlyPlayingPlayersViaId(int[] ids)
        {
            // Covers calls made before OnAwake has allocated the slots.
            if (CurrentlyPlayingPlayers == null)
            {
                CurrentlyPlayingPlayers = new ContenderScript[6];
            }

            // Slot i gets the contender with ids[i]; for example, ids [4,7,2,9,1,5] fill slots 0
            // to 5. Each id must match a contender in Contenders, and at most six ids fit the
            // slots. With fewer ids, the remaining slots keep their earlier contents.
            for (var i = 0; i < ids.Length; i++)
            {
                CurrentlyPlayingPlayers[i] = GetContenderById(ids[i]);
                CurrentlyPlayingPlayers[i].gameObject.SetActive(true);
            }

            // Contenders whose ids are not in the lineup, such as the bench, are hidden.
            foreach (var playerScript in Contenders)
            {
                if (!ids.Contains(playerScript.ContenderInfo.Id))
                {
                    playerScript.gameObject.SetActive(false);
                }
            }
        }

        public bool IsLibero(ContenderScript contender)
        {
            return contender.ContenderInfo.Info.Position == global::TeamsAndContenders.Single.ContenderPositionName.LIBERO;
        }

        /// <summary>
        /// Null slots are skipped without being counted, so the result counts only filled slots
        /// before the contender. For example, with slots [null, A, B], A gives 0 rather than 1.
        /// With all six slots filled, the result equals the array index.
        /// </summary>
        public int FindIndexOfPlayer(ContenderScript contender)
        {
            var index = 0;
            foreach (var player in CurrentlyPlayingPlayers)
            {
                if (player == null) continue;
                if (player == contender) return index;
                index++;
            }

            return -1;
        }

        public ContenderScript GetContenderById(int contenderId)
        {
            // Returns the first contender with a matching id, or null when none matches.
            return Contenders.FirstOrDefault(c => c.ContenderInfo.Id == contenderId);
        }
    }
}
