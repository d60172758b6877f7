/*
 * Coordinates player substitutions between rallies in three stages, each gated by a TeamsReadyFlag
 * that waits for both the upper and the lower team. In stage one, both teams must be ready for the
 * next play and done celebrating. DoChanges then runs locally offline; in multiplayer it runs on
 * DoChangesRequestEvent, requested over TCP by the client that scored. In stage two, incorrect
 * changes are removed, and once both teams are past that, automatic libero changes are prepared.
 * In stage three, each team's answer comes from a popup, a bot or a multiplayer default, and once
 * both answer, the changes are applied and a summary popup is published.
 */
using System;
using Core;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using Development.Logging;
using Localization;
using Match.InGameEvents;
using Rules;
using Saveable;
using UnityEngine;
using UI;
using UI.Popups;
using Unity.Mathematics;
using VolleyballChampionshipsMultiCommonTypes;

namespace Legacy.TeamsAndContenders
{
    [CoreRegister]
    public class GameRulesContendersChanges : IGameRules, IDisposable
    {
        /// <summary>
        /// PlayerPrefs keys, each set to 1 when stored, except the result key. That key records
        /// whether the libero-can-be-added popup was answered Positive (1) or not (0).
        /// </summary>
        private const string LIBERO_CAN_BE_ADDED_RESULT_KEY = "liberoCanBeAddedResultValue";
        private const string LIBERO_CAN_BE_ADDED_DONT_SHOW_AGAIN_KEY = "liberoCanBeAddedDontShowAgainValue";
        private const string LIBERO_IN_FRONT_DONT_SHOW_AGAIN_KEY = "liberoInFrontDontShowAgainValue";
        private const string LIBERO_OUT_DONT_SHOW_AGAIN_KEY = "liberoOutDontShowAgainValue";
        private const string LIBERO_IN_CANCELED_DONT_SHOW_AGAIN_KEY = "liberoInCanceledDontShowAgainValue";

        /// <summary>
        /// Substitution state read from the saved game in Init; its remaining-changes count is
        /// refilled at each set.
        /// </summary>
        public GameRulesContendersChangesInfo ChangesInfo;

        private GameRules _gameRules;
        /// <summary>
        /// Per-team acceptance answers from OnCommitChanges, read by CommitChanges once both teams
        /// are ready. Reset to false when a new confirm round is prepared or a set ends.
        /// </summary>
        private bool _confirmChangesTeamUp;
        private bool _confirmChangesTeamDown;
        /// <summary>
        /// Stage-one gate: both teams ready for the next play.
        /// </summary>
        private readonly TeamsReadyFlag _teamReadyForNextPlayBeforeChange = new TeamsReadyFlag();
        /// <summary>
        /// Stage-two gate: both teams past the incorrect-change check.
        /// </summary>
        private readonly TeamsReadyFlag _teamReadyIncorrectChange = new TeamsReadyFlag();
        /// <summary>
        /// Stage-three gate: both teams have answered their automatic change.
        /// </summary>
        private readonly TeamsReadyFlag _teamReadyConfirmChanges = new TeamsReadyFlag();
        private readonly GameTranslator _translator;

        /// <summary>
        /// Filled by ResolveMyDependencies in Init, so DoChangesMultiplayer needs Init to have run.
        /// </summary>
        [CoreInject]
        private ClientNetworkLayer.Logic.OutgoingClientRequestsQueue _outgoingClientRequestsQueue;

        public bool IsMultiplayer { get; private set; }

        public GameRulesContendersChanges(GameTranslator gameTranslator)
        {
            _translator = gameTranslator;
            RuntimeDependencyProvider.SubscribeMyEventHandlers(this);
        }

        /// <summary>
        /// Handlers dereference _gameRules and ChangesInfo, so this must run before any event
        /// arrives. The DoChangesRequestEvent subscription added in multiplayer is removed by
        /// Dispose only while IsMultiplayer is still true.
        /// </summary>
        public void Init(GameRules rules, bool isMultiplayer)
        {
            IsMultiplayer = isMultiplayer;
            _gameRules = rules;
            ChangesInfo = rules.SavedGame.Value.ChangesInfo;

            RuntimeDependencyProvider.ResolveMyDependencies(this);
            RuntimeDependencyProvider.SubscribeMyEventHandlers(this);

            if (isMultiplayer)
            {
                CoreGameEventsManager.Subscribe<DoChangesRequestEvent>(OnDoChangesRequestEvent);
            }
        }

        /// <summary>
        /// Clears the stage-two and stage-three gates and answers, so readiness reported in the
        /// previous set does not count toward the next. The stage-one gate is not cleared here.
        /// </summary>
        [CoreRegisterEventHandler(typeof(TeamScoredSetEvent))]
        private void OnTeamScoredSetEvent(object sender, EventArgs arg)
        {
            ChangesInfo.ResetChangesLeft();

            _teamReadyIncorrectChange.Reset();
            _teamReadyConfirmChanges.Reset();

            _confirmChangesTeamDown = false;
            _confirmChangesTeamUp = false;
        }

        /// <summary>
        /// Pending lower-team changes while it serves are applied from the serve position. This
        /// happens at once if the serve is not in progress; otherwise it waits until both teams
        /// stand on serving positions.
        /// </summary>
        [CoreRegisterEventHandler(typeof(GameResumedEvent))]
        private void OnGameResumedEvent(object sender, EventArgs arg)
        {
            if (_gameRules.GameState == GameState.Serving_TeamDown
                && _gameRules.TeamDown.Change.ChangeInfo.PlayersToChanges.Count > 0
                && _gameRules.TeamDown.GamePlayController.Serve != null)
            {
                if (_gameRules.TeamDown.GamePlayController.Serve.IsWorkingAndInProgress)
                {
                    CoreGameEventsManager.Subscribe<GameServingOnPositionsEvent>(OnGameServingOnPositionsEvent);
                }
                else
                {
                    DoChangeFromServePosition();
                }
            }
        }

        /// <summary>
        /// One-shot listener: it unsubscribes as soon as both teams are on serving positions. It
        /// then applies changes only if some are still pending and the serve is no longer in
        /// progress; otherwise nothing is applied.
        /// </summary>
        private void OnGameServingOnPositionsEvent(object sender, EventArgs arg)
        {
            if (_gameRules.TeamDown.ServePositions.IsTeamOnServingPositions &&
                _gameRules.TeamUp.ServePositions.IsTeamOnServingPositions)
            {
                CoreGameEventsManager.Unsubscribe<GameServingOnPositionsEvent>(OnGameServingOnPositionsEvent);
                if (_gameRules.TeamDown.Change.ChangeInfo.PlayersToChanges.Count > 0 &&
                    !_gameRules.TeamDown.GamePlayController.Serve.IsWorkingAndInProgress)
                {
                    DoChangeFromServePosition();
                }
            }
        }

        #region Crush Changes

        /// <summary>
        /// Offline, a popup is shown, and the team passes stage two only when its callback reports
        /// false. In multiplayer, the team passes at once.
        /// </summary>
        private void OnPlayerTeamIncorrectChangeLiberoInFront(TeamScript team)
        {
            if (!IsMultiplayer)
            {
                CoreGameEventsManager.Publish(
                    this,
                    new ShowAutomaticChangeLiberoInFrontPopupEvent(team, (confirm) =>
                    {
                        if (!confirm)
                        {
                            OnPrepareAutomaticChangesConfirm(team);
                        }
                    })
                );
            }
            else
            {
                OnPrepareAutomaticChangesConfirm(team);
            }
        }

        /// <summary>
        /// Only stores the never-show-again choice; it advances no stage.
        /// </summary>
        private void OnLiberoInFrontPopupResult(PopupResult result)
        {
            if (result.NeverShowAgain)
            {
                PlayerPrefs.SetInt(LIBERO_IN_FRONT_DONT_SHOW_AGAIN_KEY, 1);
            }
        }

        #endregion

        #region Do Changes

        /// <summary>
        /// Changes start only when both teams reported here and both celebration PlayersReady flags
        /// are set. The check runs only in this handler, so the last team to report triggers
        /// DoChanges.
        /// </summary>
        [CoreRegisterEventHandler(typeof(TeamReadyForNextPlayBeforeChangeEvent))]
        private void OnTeamReadyForNextPlayBeforeChangeEvent(object sender, EventArgs arg)
        {
            var data = arg as TeamReadyForNextPlayBeforeChangeEvent;
            if (data.Team.IsTeamUp)
            {
                _teamReadyForNextPlayBeforeChange.TeamUpIsReady = true;
            }
            else
            {
                _teamReadyForNextPlayBeforeChange.TeamDownIsReady = true;
            }

            if (_gameRules.TeamDown.Celebration.Info.PlayersReady && _gameRules.TeamUp.Celebration.Info.PlayersReady
                                                                  && _teamReadyForNextPlayBeforeChange.AreTeamsReady)
            {
                DoChanges();
            }
        }

        /// <summary>
        /// Returns stage-one state (gate, celebration flags, ball position) to its starting point,
        /// then handles the lower team before the upper. A non-bot team that had incorrect changes
        /// removed gets the libero-in-front notice. Every other team passes stage two at once, so
        /// with two bots PrepareAutomaticChanges proceeds on the second call.
        /// </summary>
        private void DoChangesInternal()
        {
            _teamReadyForNextPlayBeforeChange.Reset();

            _gameRules.TeamDown.Celebration.Info.PlayersReady = false;
            _gameRules.TeamUp.Celebration.Info.PlayersReady = false;

            BallScript.Instance.ResetBallPosition();

            var teamUpChange = _gameRules.TeamUp.Change;
            var teamDownChange = _gameRules.TeamDown.Change;

            _teamReadyIncorrectChange.Reset();
            var hasDownTeamIncorrectChange = teamDownChange.RemoveIncorrectChanges();
            if (!_gameRules.TeamDown.IsBotAI && hasDownTeamIncorrectChange)
            {
                OnPlayerTeamIncorrectChangeLiberoInFront(_gameRules.TeamDown);
            }
            else
            {
                OnPrepareAutomaticChangesConfirm(_gameRules.TeamDown);
            }

            var hasUpTeamIncorrectChange = teamUpChange.RemoveIncorrectChanges();
            if (!_gameRules.TeamUp.IsBotAI && hasUpTeamIncorrectChange)
            {
                OnPlayerTeamIncorrectChangeLiberoInFront(_gameRules.TeamUp);
            }
            else
            {
                OnPrepareAutomaticChangesConfirm(_gameRules.TeamUp);
            }
        }

        private void DoChanges()
        {
            if (IsMultiplayer)
            {
                DoChangesMultiplayer();
            }
            else
            {
                DoChangesInternal();
            }
        }

        private void OnDoChangesRequestEvent(object sender, EventArgs arg)
        {
            DoChangesInternal();
        }

        /// <summary>
        /// Only a client whose IsMyPointLastScored is true enqueues the TCP request; other clients
        /// apply the changes when DoChangesRequestEvent arrives.
        /// </summary>
        private void DoChangesMultiplayer()
        {
            if (_gameRules.PointRules.IsMyPointLastScored)
            {
                _outgoingClientRequestsQueue.EnqueueTcp(new NetworkRequest((byte) NetworkRequestId.DoChanges,
                        ZeroFormatterSerializer.Serialize(new DoChangesRequest())));
            }
        }

        /// <summary>
        /// Resets the serve and removes each playing lower-team player's arrow before the changes
        /// are applied.
        /// </summary>
        private void DoChangeFromServePosition()
        {
            _gameRules.TeamDown.GamePlayController.Serve.Reset();
            foreach (var c in _gameRules.TeamDown.CurrentlyPlayingPlayers)
            {
                c.ContenderArrowDrawer.DestroyArrow();
            }

            DoChanges();
        }

        /// <summary>
        /// Stage-two entry: marks the team past the incorrect-change check, then tries to continue.
        /// </summary>
        public void OnPrepareAutomaticChangesConfirm(TeamScript team)
        {
            if (team.IsTeamUp)
            {
                _teamReadyIncorrectChange.TeamUpIsReady = true;
            }
            else
            {
                _teamReadyIncorrectChange.TeamDownIsReady = true;
            }

            PrepareAutomaticChanges();
        }

        /// <summary>
        /// Runs once both teams passed stage two, consuming that gate. Stage-three state is reset
        /// first, so answers from an earlier round are not reused. A null
        /// CheckAndPrepareAutomaticChange result or a bot team commits with acceptance true; a
        /// human team with info gets a dialog. With two bots, both commits happen inside this call,
        /// and the second applies the changes.
        /// </summary>
        private void PrepareAutomaticChanges()
        {
            if (!_teamReadyIncorrectChange.AreTeamsReady)
            {
                return;
            }

            _teamReadyIncorrectChange.Reset();
            var teamUpChange = _gameRules.TeamUp.Change;
            var teamDownChange = _gameRules.TeamDown.Change;
            var upTeamInfo = teamUpChange.CheckAndPrepareAutomaticChange();
            var downTeamInfo = teamDownChange.CheckAndPrepareAutomaticChange();

            _teamReadyConfirmChanges.Reset();
            _confirmChangesTeamDown = false;
            _confirmChangesTeamUp = false;
            if (downTeamInfo != null)
            {
                if (_gameRules.TeamDown.IsBotAI)
                {
                    OnCommitChanges(_gameRules.TeamDown, true);
                }
                else
                {
                    ShowDialogAutomaticChange(downTeamInfo, _gameRules.TeamDown);
                }
            }
            else
            {
                OnCommitChanges(_gameRules.TeamDown, true);
            }

            if (upTeamInfo != null)
            {
                if (_gameRules.TeamUp.IsBotAI)
                {
                    OnCommitChanges(_gameRules.TeamUp, true);
                }
                else
                {
                    ShowDialogAutomaticChange(upTeamInfo, _gameRules.TeamUp);
                }
            }
            else
            {
                OnCommitChanges(_gameRules.TeamUp, true);
            }
        }

        /// <summary>
        /// Chooses among three notices: a libero-to-field change that cannot be made, one that can,
        /// and any other automatic change, shown as libero out. Offline, each publishes a popup
        /// whose callback commits only when its value is false. In multiplayer, every case commits
        /// with acceptance true and no popup.
        /// </summary>
        private void ShowDialogAutomaticChange(TeamChangeContenderInfo changeInfo, TeamScript team)
        {
            if (changeInfo.AutomaticLiberoToField)
            {
                if (changeInfo.ChangeCantBeMade)
                {
                    if (!IsMultiplayer)
                    {
                        CoreGameEventsManager.Publish(
                            this,
                            new AutomaticChangeLiberoInCanceledPopupEvent(team, changeInfo,
                                (confirm) =>
                                {
                                    if (!confirm)
                                    {
                                        OnCommitChanges(team, true);
                                    }
                                })
                        );
                    }
                    else
                    {
                        OnCommitChanges(team, true);
                    }
                }
                else
                {
                    if (!IsMultiplayer)
                    {
                        CoreGameEventsManager.Publish(
                            this,
                            new AutomaticChangeLiberoInPopupEvent(team, changeInfo,
                            b =>
                            {
                                // The callback carries two flags. When x is false the commit
                                // proceeds with y as the acceptance; when x is true this team
                                // stays unanswered and stage three keeps waiting.
                                if (!b.x)
                                {
                                    OnCommitChanges(team, b.y);
                                }
                            })
                        );
                    }
                    else
                    {
                        OnCommitChanges(team, true);
                    }
                }
            }
            else
            {
                if (!IsMultiplayer)
                {
                    CoreGameEventsManager.Publish(
                    this,
                        new ShowAutomaticChangeLiberoOutPopupEvent(team,
                        b =>
                        {
                            if (!b)
                            {
                                OnCommitChanges(team, true);
                            }
                        })
                    );
                }
                else
                {
                    OnCommitChanges(team, true);
                }
            }
        }

        /// <summary>
        /// Stage-three entry: records the team's answer and readiness, then commits if the other
        /// team has answered too. The second caller applies both teams' changes.
        /// </summary>
        public void OnCommitChanges(TeamScript team, bool acceptChanges)
        {
            CoreLogger.Log(this, "OnCommitChanges", LogLevel.EditorInfo);

            if (team.IsTeamUp)
            {
                _confirmChangesTeamUp = acceptChanges;
                _teamReadyConfirmChanges.TeamUpIsReady = true;
            }
            else
            {
                _confirmChangesTeamDown = acceptChanges;
                _teamReadyConfirmChanges.TeamDownIsReady = true;
            }

            CommitChanges();
        }

        /// <summary>
        /// An accepted automatic change is appended to PlayersToChanges only if it exists and
        /// ChangeCantBeMade is false. The upper team's DoChanges runs before the lower team's.
        /// </summary>
        private void CommitChanges()
        {
            if (!_teamReadyConfirmChanges.AreTeamsReady)
            {
                return;
            }

            _teamReadyConfirmChanges.Reset();
            var teamUpChange = _gameRules.TeamUp.Change;
            var teamDownChange = _gameRules.TeamDown.Change;

            if (_confirmChangesTeamDown && teamDownChange.ChangeInfo.AutomaticChange != null &&
                !teamDownChange.ChangeInfo.AutomaticChange.ChangeCantBeMade)
            {
                teamDownChange.ChangeInfo.PlayersToChanges.Add(teamDownChange.ChangeInfo.AutomaticChange);
            }

            if (_confirmChangesTeamUp && teamUpChange.ChangeInfo.AutomaticChange != null &&
                !teamUpChange.ChangeInfo.AutomaticChange.ChangeCantBeMade)
            {
                teamUpChange.ChangeInfo.PlayersToChanges.Add(teamUpChange.ChangeInfo.AutomaticChange);
            }

            teamUpChange.DoChanges();
            teamDownChange.DoChanges();

            //show info popup
            var upChanges = teamUpChange.GetChangesCount();
            var downChanges = teamDownChange.GetChangesCount();
            var totalChanges = upChanges + downChanges;
            // Team names follow the UI language: Polish names when it is PL, English names
            // otherwise.
            var upName = LanguagesManager.CurrentLanguage == GameLanguage.PL
                ? teamUpChange.Team.TeamInfo.Team.PolishName
                : teamUpChange.Team.TeamInfo.Team.EnglishName;
            var downName = LanguagesManager.CurrentLanguage == GameLanguage.PL
                ? teamDownChange.Team.TeamInfo.Team.PolishName
                : teamDownChange.Team.TeamInfo.Team.EnglishName;
            // Examples: up 0/down 1 gives the single-change popup with lower-team names, and up
            // 2/down 0 gives the multiple-change popup with the upper name. Up 1/down 1 gives the
            // multiple-change popup with an empty name, and 0 total gives no popup.
            if (totalChanges > 0)
            {
                if (totalChanges == 1)
                {
                    //show popup for 1 changes
                    string playerInName = "";
                    string playerOutName = "";
                    string teamName = "";
                    if (upChanges > 0)
                    {
                        // The getter fills the outgoing name first, while the event below takes
                        // the incoming name first.
                        teamUpChange.GetPlayersNamesForSingleChange(out playerOutName, out playerInName);
                        teamName = upName;
                    }
                    else if (downChanges > 0)
                    {
                        teamDownChange.GetPlayersNamesForSingleChange(out playerOutName, out playerInName);
                        teamName = downName;
                    }

                    CoreGameEventsManager.Publish(this, new ChangePopupManager.ShowSingleChangeEvent(playerInName, playerOutName, teamName));
                    return;
                }

                if (upChanges > 0 || downChanges > 0)
                {
                    if (upChanges != 0 && downChanges != 0)
                    {
                        //both team changed
                        CoreGameEventsManager.Publish(this, new ChangePopupManager.ShowMultipleChangeEvent(string.Empty));
                    }
                    else
                    {
                        var teamName = upChanges > 0 ? upName : downName;
                        CoreGameEventsManager.Publish(this, new ChangePopupManager.ShowMultipleChangeEvent(teamName));
                    }
                }
            }
        }

        #endregion

        #region Confirm change popup

        /// <summary>
        /// Returns false without publishing when the never-show-again preference is set. Otherwise
        /// it publishes the popup naming the outgoing player and returns true; the answer commits
        /// with acceptance equal to a Positive result.
        /// </summary>
        private bool ShowLiberoCanceledPopup(TeamScript team, TeamChangeContenderInfo changeInfo)
        {
            if (PlayerPrefs.GetInt(LIBERO_IN_CANCELED_DONT_SHOW_AGAIN_KEY) == 1)
            {
                return false;
            }
            
            CoreGameEventsManager.Publish(this,
                new ShowPopupEvent(
                    PopupOptions.Positive,
                    "AUTOMATIC_CHANGE_LIBERO_IN_CANCELED_TITLE",
                    _translator.Translate("AUTOMATIC_CHANGE_LIBERO_IN_CANCELED_MESSAGE",
                        team.GetContenderById(changeInfo.PlayerOutId).TextUi.DisplayText),
                    (result) =>
                    {
                        OnShowLiberoCanceledPopupResult(result, team);
                    },
                    true,
                    PopupSize.W800H600)
                {ShowNeverShowAgainCheckbox = true}
            );

            return true;
        }

        private void OnShowLiberoCanceledPopupResult(PopupResult result, TeamScript team)
        {
            if (result.NeverShowAgain)
            {
                PlayerPrefs.SetInt(LIBERO_IN_CANCELED_DONT_SHOW_AGAIN_KEY, 1);
            }

            OnCommitChanges(team, result.ResultType == PopupResultType.Positive);
        }

        /// <summary>
        /// Returns false in multiplayer or when muted by preference. The result handler saves the
        /// never-show-again choice and whether the answer was Positive, then commits with that
        /// answer.
        /// </summary>
        private bool ShowLiberoCanBeAddedPopup(TeamScript team)
        {
            if (IsMultiplayer || PlayerPrefs.GetInt(LIBERO_CAN_BE_ADDED_DONT_SHOW_AGAIN_KEY) == 1)
            {
                return false;
            }
            
            CoreGameEventsManager.Publish(this,
                new ShowPopupEvent(
                    PopupOptions.Positive,
                    "AUTOMATIC_CHANGE_LIBERO_IN_POPUP_TITLE",
                    "AUTOMATIC_CHANGE_LIBERO_IN_POPUP_MESSAGE",
                    (result) =>
                    {
                        OnShowLiberoCanBeAddedPopupResult(result, team);
                    },
                    true,
                    PopupSize.W800H600)
                {ShowNeverShowAgainCheckbox = true}
            );

            return true;
        }

        private void OnShowLiberoCanBeAddedPopupResult(PopupResult result, TeamScript team)
        {
            if (result.NeverShowAgain)
            {
                PlayerPrefs.SetInt(LIBERO_CAN_BE_ADDED_DONT_SHOW_AGAIN_KEY, 1);
            }

            PlayerPrefs.SetInt(LIBERO_CAN_BE_ADDED_RESULT_KEY, result.ResultType == PopupResultType.Positive ? 1 : 0);

            OnCommitChanges(team, result.ResultType == PopupResultType.Positive);
        }

        /// <summary>
        /// Same gating as the popup above, but its result handler always commits with acceptance
        /// true, whatever button was pressed.
        /// </summary>
        private bool ShowLiberoOutPopup(TeamScript team)
        {
            if (IsMultiplayer || PlayerPrefs.GetInt(LIBERO_OUT_DONT_SHOW_AGAIN_KEY) == 1)
            {
                return false;
            }
            
            CoreGameEventsManager.Publish(this,
                new ShowPopupEvent(
                    PopupOptions.Positive,
                    "AUTOMATIC_CHANGE_LIBERO_OUT_POPUP_TITLE",
                    "AUTOMATIC_CHANGE_LIBERO_OUT_POPUP_MESSAGE",
                    (result) =>
                    {
                        OnShowLiberoOutPopupResult(result, team);
                    },
                    true,
                    PopupSize.W800H600)
                {ShowNeverShowAgainCheckbox = true}
            );

            return true;
        }

        private void OnShowLiberoOutPopupResult(PopupResult result, TeamScript team)
        {
            if (result.NeverShowAgain)
            {
                PlayerPrefs.SetInt(LIBERO_OUT_DONT_SHOW_AGAIN_KEY, 1);
            }

            OnCommitChanges(team, true);
        }

        #endregion

        ~GameRulesContendersChanges()
        {
            Dispose();
        }

        /// <summary>
        /// Removes the attribute-registered handlers and, in multiplayer, the DoChangesRequestEvent
        /// subscription added by Init; the finalizer calls this too.
        /// </summary>
        public void Dispose()
        {
            RuntimeDependencyProvider.UnSubscribeMyEventHandlers(this);
            if (IsMultiplayer)
            {
                CoreGameEventsManager.Unsubscribe<DoChangesRequestEvent>(OnDoChangesRequestEvent);
            }
        }
    }
}
