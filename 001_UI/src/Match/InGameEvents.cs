using Core.InternalCommunication;
using UnityEngine;

namespace Match
{
    /// <summary>
    /// Holds the match events. Each nested type is its own event kind derived from CoreGameEvent.
    /// Payloads are set once in the constructor, without null checks, and exposed through get-only
    /// properties. References passed in stay shared with the sender.
    /// </summary>
    namespace InGameEvents
    {
        /// <summary>
        /// Carries no data; subscribers learn everything they need from the event type itself.
        /// </summary>
        public class GamePausedEvent : CoreGameEvent
        {
        }

        /// <summary>
        /// Tutorial counterpart of GamePausedEvent. It is a separate type with no data.
        /// </summary>
        public class GamePausedTutorialEvent : CoreGameEvent
        {
        }

        /// <summary>
        /// Called when CameraControl is ready. This is quick event.
        /// </summary>
        public class CameraIsReadyEvent : CoreGameEvent
        {
        }

        /// <summary>
        /// Called when everything in game is ready to play.
        /// </summary>
        public class GameIsReadyEvent : CoreGameEvent
        {
        }

        /// <summary>
        /// Called when everything in game is ready to play. Only loading bar
        /// and text should be loaded before this.
        /// </summary>
        public class GameLoadedEvent : CoreGameEvent
        {
        }

        /// <summary>
        /// Called when <see cref="GameLoadedEvent"/> is completed. Used when
        /// some things from <see cref="GameLoadedEvent"/> must happen before this.
        /// </summary>
        public class AfterGameLoadedEvent : CoreGameEvent
        {
        }
        /// <summary>
        /// UI -> Manager - Ready for render method.
        /// </summary>
        public class PlayerRequestTrainerTimeEvent : CoreGameEvent
        { }

        /// <summary>
        /// Manager -> UI - Run method. Set in first phaze (Time not started)
        /// </summary>
        public class TeamTrainerTimeStartedEvent : CoreGameEvent
        {
            public Legacy.TeamsAndContenders.TeamScript Team { get; }

            public TeamTrainerTimeStartedEvent(Legacy.TeamsAndContenders.TeamScript team)
            {
                Team = team;
            }
        }

        /// <summary>
        /// Manager -> UI - Run method. Set in last phaze (Time was finished, but you need to end trainer time)
        /// </summary>
        public class TeamTrainerTimeFinishedEvent : CoreGameEvent
        {
            public System.Collections.Generic.List<Coach.PlayerCoachTimeInfo> TrainerTimeMotivationInfoList { get; }

            /// <summary>
            /// The list is stored by reference, not copied, so later changes by the sender are
            /// visible to subscribers.
            /// </summary>
            public TeamTrainerTimeFinishedEvent(System.Collections.Generic.List<Coach.PlayerCoachTimeInfo> data)
            {
                TrainerTimeMotivationInfoList = data;
            }
        }

        /// <summary>
        /// Called when event needs to know which team is currently serving and
        /// it must prepare positions for it.
        /// </summary>
        public class GameServingPreparePositionsEvent : CoreGameEvent
        {
            public int ServingTeamId { get; }

            /// <summary>
            /// A null id becomes 0, so to subscribers a missing serving team looks the same as team
            /// 0. TeamServingPositionsEvent and PrepareServePositionsEvent take a plain int and do
            /// no such mapping.
            /// </summary>
            public GameServingPreparePositionsEvent(int? servingTeamId)
            {
                ServingTeamId = servingTeamId ?? 0;
            }
        }

        /// <summary>
        /// Called when contender is selected for next action.
        /// </summary>
        public class SetterSelectedEvent : CoreGameEvent
        {
            /// <summary>
            /// Contender picked as setter for the next action. It is stored as passed, so it may be
            /// null.
            /// </summary>
            public Legacy.TeamsAndContenders.ContenderScript    Contender { get; }

            public SetterSelectedEvent(Legacy.TeamsAndContenders.ContenderScript contender)
            {
                Contender = contender;
            }
        }

        /// <summary>
        /// Called when event is too late to end action for trick.
        /// </summary>
        public class ContenderMadeTrickStrikeTooLateEvent : CoreGameEvent
        {
        }

        /// <summary>
        /// Called when team must take their positions and wait for serve.
        /// </summary>
        public class TeamServingPositionsEvent : CoreGameEvent
        {
            public int  ServingTeamId { get; } 

            /// <summary>
            /// The id is taken as given with no range check, unlike the null-to-0 fallback in
            /// GameServingPreparePositionsEvent.
            /// </summary>
            public TeamServingPositionsEvent(int servingTeamId)
            {
                ServingTeamId               = servingTeamId;
            }
        }

        /// <summary>
        /// Called when team started blocking.
        /// </summary>
        public class TeamStartedBlockEvent : CoreGameEvent
        {
            public int                                                      TeamId { get; }
            public Legacy.TeamsAndContenders.TeamPlayBlockController        Controller { get; }

            /// <summary>
            /// Carries the blocking team's id together with the controller that runs its block.
            /// </summary>
            public TeamStartedBlockEvent(int teamId, 
                Legacy.TeamsAndContenders.TeamPlayBlockController controller)
            {
                TeamId                      = teamId;
                Controller                  = controller;
            }
        }

        /// <summary>
        /// Called when event is ready to show after fade animation.
        /// </summary>
        public class TeamAfterChangingEvent : CoreGameEvent
        {
            public Legacy.TeamsAndContenders.TeamChangeController Controller { get; }

            public TeamAfterChangingEvent(Legacy.TeamsAndContenders.TeamChangeController controller)
            {
                Controller                  = controller;
            }
        }

        /// <summary>
        /// Carries no data. It is a different type from SwipeEvent, so subscribers to one do not
        /// subscribe to the other.
        /// </summary>
        public class SwipeIntentionEvent : CoreGameEvent
        {
        }

        /// <summary>
        /// Called when game is resumed.
        /// </summary>
        public class GameResumedEvent : CoreGameEvent
        {
        }

        /// <summary>
        /// Tutorial counterpart of GameResumedEvent, matching how GamePausedTutorialEvent pairs
        /// with GamePausedEvent.
        /// </summary>
        public class GameResumedTutorialEvent : CoreGameEvent
        {
        }

        /// <summary>
        /// Called when one of teams scored one set, but we need to inform game
        /// before other teams get referee reset scripts.
        /// </summary>
        public class GameTeamScoredSetPreviousEvent : CoreGameEvent
        {
            public Rules.GameRulesPoints Points { get; }

            /// <summary>
            /// Same payload type as TeamScoredSetEvent. Per its summary, handlers that must act
            /// before the referee reset use this one.
            /// </summary>
            public GameTeamScoredSetPreviousEvent(Rules.GameRulesPoints points)
            {
                Points                      = points;
            }
        }

        /// <summary>
        /// Called when contender chance has started.
        /// </summary>
        public class TeamChangedContenderStartedEvent : CoreGameEvent
        {
            public Legacy.TeamsAndContenders.TeamChangeController Controller { get; }

            public TeamChangedContenderStartedEvent(Legacy.TeamsAndContenders.TeamChangeController controller)
            {
                Controller                  = controller;
            }
        }

        /// <summary>
        /// Called when all teams are ready for next play and also after all animations.
        /// </summary>
        public class TeamReadyForNextPlayAfterChangeEvent : CoreGameEvent
        {
            public Legacy.TeamsAndContenders.TeamScript Team { get; }

            public TeamReadyForNextPlayAfterChangeEvent(Legacy.TeamsAndContenders.TeamScript team)
            {
                Team                        = team;
            }
        }

        /// <summary>
        /// Called when team won a point and the next play has been ready to play.
        /// </summary>
        public class TeamReadyForNextPlayAfterScoredSetEvent : CoreGameEvent
        {
            public Legacy.TeamsAndContenders.TeamScript TeamUp { get; }

            public TeamReadyForNextPlayAfterScoredSetEvent(Legacy.TeamsAndContenders.TeamScript teamUp)
            {
                TeamUp                      = teamUp;
            }
        }

        /// <summary>
        /// Called when all teams are ready for next play and also after motivation talk animation..
        /// </summary>
        public class TeamReadyForNextPlayAfterMotivationTalkEvent : CoreGameEvent
        {
            public Legacy.TeamsAndContenders.TeamScript Team { get; }

            public TeamReadyForNextPlayAfterMotivationTalkEvent(Legacy.TeamsAndContenders.TeamScript team)
            {
                Team                        = team;
            }
        }

        /// <summary>
        /// Called when some team is 1 point away from winning match.
        /// </summary>
        public class GameTeamIsMatchPointEvent : CoreGameEvent
        {
        }

        /// <summary>
        /// Called when ball passed net.
        /// </summary>
        public class BallPassedNetEvent : CoreGameEvent
        {
            /// <summary>
            /// Position is a Vector3 struct copied at construction. Ball is a reference, so its
            /// live state can differ by the time a handler runs.
            /// </summary>
            public UnityEngine.Vector3  Position { get; }
            public Legacy.TeamsAndContenders.BallScript Ball { get; }

            public BallPassedNetEvent(UnityEngine.Vector3 position, Legacy.TeamsAndContenders.BallScript ball)
            {
                Position                    = position;
                Ball                        = ball;
            }
        }

        /// <summary>
        /// Called when ball touched antenna.
        /// </summary>
        public class BallTouchedAntennaEvent : CoreGameEvent
        {
            public UnityEngine.Vector3  Position { get; }
            public Legacy.TeamsAndContenders.AntennaScript Antenna { get; }

            /// <summary>
            /// Same split as BallPassedNetEvent: the position is a copied value, and the antenna is
            /// a shared reference.
            /// </summary>
            public BallTouchedAntennaEvent(UnityEngine.Vector3 position, Legacy.TeamsAndContenders.AntennaScript antenna)
            {
                Position                    = position;
                Antenna                     = antenna;
            }
        }

        /// <summary>
        /// Called when ball touched net, but we need to inform game AI to calculate predictions.
        /// </summary>
        public class BallTouchedNetPreviousEvent : CoreGameEvent
        {
        }

        /// <summary>
        /// Called when ball touched net.
        /// </summary>
        public class BallTouchedNetEvent : CoreGameEvent
        {
        }

        /// <summary>
        /// Called when team started motivation talk.
        /// </summary>
        public class TeamMotivationTalkStartedEvent : CoreGameEvent
        {
        }

        /// <summary>
        /// Called when team finished motivation talk.
        /// </summary>
        public class TeamMotivationTalkFinishedEvent : CoreGameEvent
        {
        }

        /// <summary>
        /// Called when team showed motiviation talk dialog after end of a set.
        /// </summary>
        public class TeamMotivationDialogWillShowEvent : CoreGameEvent
        {
        }

        /// <summary>
        /// Called when player made change on bench and the game needs to initialize new team.
        /// WARNING: It should be used only from CoreEvents->GamesCoreGameEvent!!!
        /// </summary>
        public class GamePlayerMadeChangeEvent : CoreGameEvent
        {
        }

        /// <summary>
        /// Called when event can show sheet of paper with help.
        /// </summary>
        public class GameTutorialShownEvent : CoreGameEvent
        {
        }

        /// <summary>
        /// Called when event can hide sheet of paper with help.
        /// </summary>
        public class GameTutorialClosedEvent : CoreGameEvent
        {
        }

        /// <summary>
        /// Called when one team won the match.
        /// </summary>
        public class TeamWonMatchEvent : CoreGameEvent
        {
            public Rules.GameRulesPoints Points { get; }

            public TeamWonMatchEvent(Rules.GameRulesPoints points)
            {
                Points                      = points;
            }
        }

        /// <summary>
        /// Called when one team won the match before others.
        /// </summary>
        public class TeamWonMatchPreviousEvent : CoreGameEvent
        {
            public Rules.GameRulesPoints Points { get; }

            /// <summary>
            /// Same payload type as TeamWonMatchEvent. It exists so some handlers can react to the
            /// win before the others.
            /// </summary>
            public TeamWonMatchPreviousEvent(Rules.GameRulesPoints points)
            {
                Points                      = points;
            }
        }      

        /// <summary>
        /// Called when player contender made trick from 2 line.
        /// </summary>
        public class ContenderTrickMadeFromSecondLineEvent : CoreGameEvent
        {
            public Legacy.TeamsAndContenders.ContenderScript    Contender { get; }

            public ContenderTrickMadeFromSecondLineEvent(Legacy.TeamsAndContenders.ContenderScript contender)
            {
                Contender                   = contender;
            }
        }

        /// <summary>
        /// Called when team must wait previous point to be celebrated and also take their positions for serving.
        /// </summary>
        public class GameServingOnPositionsEvent : CoreGameEvent
        {
            public Legacy.TeamsAndContenders.TeamScript            Team { get; }
            public Legacy.TeamsAndContenders.TeamServePositions    TeamServePositions { get; }

            /// <summary>
            /// Bundles the serving team with the serve positions it should take, so handlers get
            /// both from one event.
            /// </summary>
            public GameServingOnPositionsEvent(Legacy.TeamsAndContenders.TeamScript team, 
                Legacy.TeamsAndContenders.TeamServePositions teamServePositions)
            {
                Team                        = team;
                TeamServePositions          = teamServePositions;
            }
        }

        /// <summary>
        /// Called when team has scored point, but we need to update UI. This event is called before
        /// <see cref="TeamScoredPointEvent"/> so we can update UI.
        /// </summary>
        public class TeamScoredPointUpdateEvent : CoreGameEvent
        {
            public Rules.GameRulesPoints Points { get; }

            /// <summary>
            /// Carries only GameRulesPoints. TeamScoredPointEvent adds CurrentPoints as a separate
            /// int.
            /// </summary>
            public TeamScoredPointUpdateEvent(Rules.GameRulesPoints points)
            {
                Points                      = points;
            }
        }

        /// <summary>
        /// Called when team has scored point.
        /// </summary>
        public class TeamScoredPointEvent : CoreGameEvent
        {
            public int CurrentPoints       { get; }
            public Rules.GameRulesPoints  GameRulesPoints { get; }

            /// <summary>
            /// CurrentPoints is passed separately from the GameRulesPoints snapshot.
            /// </summary>
            public TeamScoredPointEvent(int currentPoints, Rules.GameRulesPoints gameRulesPoints)
            {
                CurrentPoints               = currentPoints;
                GameRulesPoints             = gameRulesPoints;
            }
        }

        /// <summary>
        /// Called when one of teams scored one set, but all other teams could update themselves C.D.
        /// </summary>
        public class TeamScoredSetEvent : CoreGameEvent
        {
            public Rules.GameRulesPoints Points { get; }

            public TeamScoredSetEvent(Rules.GameRulesPoints points)
            {
                Points                      = points;
            }
        }

        /// <summary>
        /// Called when team is requesting to be scored one set, but game will decide C.D.
        /// </summary>
        public class TeamScoredSetRequestEvent : CoreGameEvent
        {
        }

        /// <summary>
        /// Called when player touched ball. 
        /// </summary>
        public class ContenderTouchBallEvent : CoreGameEvent
        {
            public Legacy.TeamsAndContenders.ContenderTouchedBallInfo  TouchBallInfo { get; }
            public Legacy.TeamsAndContenders.ContenderScript Contender { get; }

            /// <summary>
            /// Same payload as ContenderTouchBallPreviousEvent. Handlers that need predictions from
            /// the touch use the earlier event.
            /// </summary>
            public ContenderTouchBallEvent(Legacy.TeamsAndContenders.ContenderTouchedBallInfo touchBallInfo, 
                Legacy.TeamsAndContenders.ContenderScript contender)
            {
                TouchBallInfo               = touchBallInfo;
                Contender                   = contender;
            }
        }

        /// <summary>
        /// Called when player touched ball, but we need to inform game to calculate predictions.
        /// </summary>
        public class ContenderTouchBallPreviousEvent : CoreGameEvent
        {
            public Legacy.TeamsAndContenders.ContenderTouchedBallInfo  TouchBallInfo { get; }
            public Legacy.TeamsAndContenders.ContenderScript Contender { get; }

            /// <summary>
            /// Mirrors ContenderTouchBallEvent field for field. Per its summary, prediction work
            /// reads it before the main touch handlers.
            /// </summary>
            public ContenderTouchBallPreviousEvent(Legacy.TeamsAndContenders.ContenderTouchedBallInfo touchBallInfo, 
                Legacy.TeamsAndContenders.ContenderScript contender)
            {
                TouchBallInfo               = touchBallInfo;
                Contender                   = contender;
            }
        }

        /// <summary>
        /// Called when player started preparing for strike.
        /// </summary>
        public class ContenderPreparingForStrikeEvent : CoreGameEvent
        {
            public UnityEngine.Vector3          Target { get; }
            public Legacy.TeamsAndContenders.ContenderActionStrikeInfo  StrikeInfo { get; }

            /// <summary>
            /// Target is a Vector3 struct, so later changes to the caller's variable do not reach
            /// the event.
            /// </summary>
            public ContenderPreparingForStrikeEvent(UnityEngine.Vector3 target, 
                Legacy.TeamsAndContenders.ContenderActionStrikeInfo strikeInfo)
            {
                Target                      = target;
                StrikeInfo                  = strikeInfo;
            }
        }

        /// <summary>
        /// Called when game selects strikers for team.
        /// </summary>
        public class TeamStrikerSelectedEvent : CoreGameEvent
        {
            public Legacy.TeamsAndContenders.TeamStrikeSelectedInfo StrikeSelectedInfo { get; }

            public TeamStrikerSelectedEvent(Legacy.TeamsAndContenders.TeamStrikeSelectedInfo info)
            {
                StrikeSelectedInfo          = info;
            }
        }

        /// <summary>
        /// Called when some team made blocking.
        /// </summary>
        public class TeamBlockSetEvent : CoreGameEvent
        {
            public TeamPositionController   Controller { get; }

            /// <summary>
            /// TeamBlockClearedEvent carries the same controller type, so a clear can be matched to
            /// its earlier set by controller.
            /// </summary>
            public TeamBlockSetEvent(TeamPositionController controller)
            {
                Controller                  = controller;
            }
        }

        /// <summary>
        /// Called when all teams are ready for next play and also after all animations.
        /// </summary>
        public class TeamReadyForNextPlayEvent : CoreGameEvent
        {
            public Legacy.TeamsAndContenders.TeamScript Team { get; }

            public TeamReadyForNextPlayEvent(Legacy.TeamsAndContenders.TeamScript team)
            {
                Team                        = team;
            }
        }

        /// <summary>
        /// Called when all teams are ready for next play before change animation.
        /// </summary>
        public class TeamReadyForNextPlayBeforeChangeEvent : CoreGameEvent
        {
            public Legacy.TeamsAndContenders.TeamScript Team { get; }

            public TeamReadyForNextPlayBeforeChangeEvent(Legacy.TeamsAndContenders.TeamScript team)
            {
                Team                        = team;
            }
        }

        /// <summary>
        /// Called when one of teams is a match point and player received challenge.
        /// </summary>
        public class TeamTookChallengeEvent : CoreGameEvent
        {
            public Legacy.TeamsAndContenders.TeamScript Team { get; }
            public Legacy.TeamsAndContenders.GameRulesChallenge Challenge { get; }

            /// <summary>
            /// Bundles the team with the challenge it took.
            /// </summary>
            public TeamTookChallengeEvent(Legacy.TeamsAndContenders.TeamScript team, 
                Legacy.TeamsAndContenders.GameRulesChallenge challenge)
            {
                Team                        = team;
                Challenge                   = challenge;
            }
        }

        /// <summary>
        /// Called when event needs to know which team is currently starting and
        /// it must make animation for it (player change, point etc.).
        /// </summary>
        public class PrepareServePositionsEvent : CoreGameEvent
        {
            public int ServingTeamId { get; }

            /// <summary>
            /// The id cannot be null here, so the null-to-0 fallback of
            /// GameServingPreparePositionsEvent does not apply.
            /// </summary>
            public PrepareServePositionsEvent(int servingTeamId)
            {
                ServingTeamId               = servingTeamId;
            }
        }

        /// <summary>
        /// Called when player starts serving ball.
        /// </summary>
        public class TeamServedBallEvent : CoreGameEvent
        {
            public Legacy.TeamsAndContenders.ContenderScript Contender { get; }
            public Rules.GameRulesServing Serving { get; }

            /// <summary>
            /// Bundles the serving contender with the serving rules state for this serve.
            /// </summary>
            public TeamServedBallEvent(Legacy.TeamsAndContenders.ContenderScript contender, Rules.GameRulesServing serving)
            {
                Contender                   = contender;
                Serving                     = serving;
            }
        }

        /// <summary>
        /// Called when team block cleared.
        /// </summary>
        public class TeamBlockClearedEvent : CoreGameEvent
        {
            public TeamPositionController   Controller { get; }

            public TeamBlockClearedEvent(TeamPositionController controller)
            {
                Controller                  = controller;
            }
        }

        /// <summary>
        /// Called when play error happens.
        /// </summary>
        public class GamePlayErrorEvent : CoreGameEvent
        {
        }

        /// <summary>
        /// Called on a swipe intention. WARNING: Game class has to be previously initialized in
        /// the scene.
        /// </summary>
        public class SwipeEvent : CoreGameEvent
        {
        }
    }
}
