using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class that delegates the events used by most of the objects in the game.
/// By abstracting the definition of the events from the object that invokes it
/// allows to have replaceable components. In addition to this, all sharing events are public and every object uses
/// the same |EventsManager| most of the objects can communicate each other without having a direct reference or
/// knowledge of the others. For example the |BallScript| doesn't now anything about the network but still calculates
/// when is passing the network and invokes the event for everyone which are subscribed.
/// </summary>
public class EventsManager : MonoBehaviour
{
    /// <summary>
    /// The delegate types fix each event's signature. Changing one breaks every subscriber method
    /// bound to it.
    /// </summary>
    public delegate void OnCanvasScaled(string vrpIdentifier);
    /// <summary>
    /// Signature of the catch-all. It gets the same three arguments InvokeEvent received, before
    /// any casting.
    /// </summary>
    public delegate void OnEvent(En_EventsNames vrpName, object vrpAdditionalObject, object vrpSender);
    public delegate void OnEventBallPassedNet(Vector3 vrpPosition, BallScript vrpBall);
    public delegate void OnEventBallTouchedAntena(Vector3 vrpPosition, AntennaScript vrpAntena);
    public delegate void OnEventBallTouchedArena(Vector3 vrpCollidedPosition);
    public delegate void OnEventBallTouchedNet();
    public delegate void OnEventBallTouchedStadium(Vector3 vrpCollidedPosition);
    public delegate void OnEventBallTrajectoryChanged(BallTrajectoryChangedEvent vrpValues);
    public delegate void OnEventGameIsCameraReady(GameRules vrpRules);
    public delegate void OnEventGameIsReady(GameRules vrpRules);
    public delegate void OnEventGameIsResumed();
    public delegate void OnEventGamePlayError();
    public delegate void OnEventGamePlayerMadeChange();
    public delegate void OnEventGameRequestTrainerTime();
    public delegate void OnEventGameServingPreparePositions(int vrpTeamIdServing, GameRules vrpGameRules);
    public delegate void OnEventGameStateChanged(En_GameState vrpGameState, GameRules vrpGameRules);
    public delegate void OnEventGameTutorialClose();
    public delegate void OnEventGameTutorialShown();
    public delegate void OnEventGameWasLoaded(GameRules vrpRules);
    public delegate void OnEventGameWasLoadedPost(GameRules vrpRules);
    public delegate void OnEventGameWasPaused();
    public delegate void OnEventPlayerPreparingForStrike(Vector3 vrpPosition, PlayerActionStrikeInfo vrpSender);
    public delegate void OnEventPlayerTouchedBall(PlayerTouchedBallInfo vrpInfo, PlayerScript vrpSender);
    public delegate void OnEventPlayerTrickMadeFromSecondLine(PlayerScript vrpPlayer, object vrpSender);
    public delegate void OnEventPlayerTrickMadeTooLate(object sender);
    public delegate void OnEventSwipe();
    public delegate void OnEventSwipeIntention();
    public delegate void OnEventTeamAfterChanging(TeamChangeController vrpTeamChangeController);
    public delegate void OnEventTeamBlockCleared(TeamPositionController vrpSender);
    public delegate void OnEventTeamBlockSet(TeamPositionController vrpSender);
    public delegate void OnEventTeamChangedPlayersStarted(TeamChangeController vrpTeamChangeController);
    public delegate void OnEventTeamCoachTimeFinished(List<PlayerCoachTimeInfo> vrpCoachTimeMotivationInfo);
    public delegate void OnEventTeamIsMatchPoint(GameRulesPoints vrpPoints);
    public delegate void OnEventTeamIsSetPoint(GameRulesPoints vrpPoints);
    public delegate void OnEventTeamMotivationDialogWillShow();
    public delegate void OnEventTeamMotivationTalkFinished();
    public delegate void OnEventTeamMotivationTalkStarted();
    public delegate void OnEventTeamReadyForNextPlay(TeamScript vrpSender);
    public delegate void OnEventTeamReadyForNextPlayAfterChange(TeamScript vrpSender);
    public delegate void OnEventTeamReadyForNextPlayAfterMotivationTalk(TeamScript vrpSender);
    public delegate void OnEventTeamReadyForNextPlayAfterScoredSet(TeamScript vrpSender);
    public delegate void OnEventTeamReadyForNextPlayBeforeChange(TeamScript vrpSender);
    public delegate void OnEventTeamReadyToServe(TeamScript vrpTeam, TeamServePositions vrpSender);
    public delegate void OnEventTeamScoredPoint(int vrpCurrentPoints, GameRulesPoints vrpSender);
    public delegate void OnEventTeamScoredPointChanged(GameRulesPoints vrpGameRulesPoints);
    public delegate void OnEventTeamScoredPointUpdated(GameRulesPoints vrpPoints);
    public delegate void OnEventTeamScoredSet(GameRulesPoints vrpPoints);
    public delegate void OnEventTeamScoredSetPrevious(GameRulesPoints vrpPoints);
    public delegate void OnEventTeamServedBall(PlayerScript vrpServingPlayer, GameRulesServing vrpRulesServing);
    public delegate void OnEventTeamStartedBlock(int vrpTeamId, TeamPlayBlockController vrpSender);
    public delegate void OnEventTeamStrikerSelected(TeamStrikeSelectedInfo vrpInfo);
    public delegate void OnEventTeamTookChallenge(TeamScript vrpTeamChallenge, GameRulesChallenge vrpSender);
    public delegate void OnEventTeamTouchCountChanged(PlayerTouchedBallInfo vrpTouchBallInfo, GameRules vrpSender);
    public delegate void OnEventTeamTrainerTimeStarted(TeamScript vrpTeamTrainerTime);
    public delegate void OnEventTeamWonMatch(GameRulesPoints vrpGameRulesPoints);
    public delegate void OnEventTeamWonMatchPrevious(GameRulesPoints vrpGameRulesPoints);
    public delegate void OnItemEnlarged();
    public delegate void OnSetterSelected(PlayerScript vrpPlayer);
    public delegate void OnUseSafeArea();

    /// <summary>
    /// Event to invoke when the game rules intention to make a swipe after error or losing point is detected the result was not a swipe
    /// this event confirms that the user has changed its mind and performed other swipe.
    /// </summary>
    public event OnEventSwipeIntention Ev_SwipeIntention;

    /// <summary>
    /// Event to invoke when the user makes a swipe.
    /// </summary>
    public event OnEventSwipe Ev_Swipe;

    /// <summary>
    /// Invoked when the user is requesting a Coach timeout.
    /// </summary>
    public event OnEventGameIsResumed Ev_GameRequestTrainerTime;

    /// <summary>
    /// Invoked when the system is loading the game. All objects dependent on initial stated should be configured on the scene.
    /// </summary>
    public event OnEventGameWasLoaded Ev_GameWasLoaded;

    /// <summary>
    /// After all is loaded, the resources, setting configuration the camera, scene managers. This event is invoked in the last stage of loading
    /// the game. A game has to be loaded to proceed to the next step.
    /// </summary>
    public event OnEventGameWasLoadedPost Ev_GameWasLoadedPost;

    /// <summary>
    /// When the state is changing between initial state and playing this event is invoked.
    /// When the state is changing on any state change.
    /// </summary>
    public event OnEventGameStateChanged Ev_GameStateChanged;

    /// <summary>
    /// Invoked for every event passed to |InvokeEvent|, after its specific event.
    /// </summary>
    public event OnEvent Ev_Events;


    /// <summary>
    /// Event to communicate when the game play or animations are finished and game rules can continue.
    /// </summary>
    public event OnEventGameIsReady Ev_GameIsReady;
    /// <summary>
    /// Event to communicate when camera is synced and ready to start play.
    /// </summary>
    public event OnEventGameIsCameraReady Ev_GameIsCameraReady;

    /// <summary>
    /// Event to communicate that the game was paused.
    /// </summary>
    public event OnEventGameWasPaused Ev_GameWasPaused;

    /// <summary>
    /// Event to communicate that the game is resumed (option back we may add more states)
    /// </summary>
    public event OnEventGameIsResumed Ev_GameIsResumed;

    /// <summary>
    /// Event to communicate that the Tutorial is on
    /// </summary>
    public event OnEventGameTutorialShown Ev_GameTutorialShown;

    /// <summary>
    /// Event to communicate that the Tutorial is close
    /// </summary>
    public event OnEventGameTutorialClose Ev_GameTutorialClose;

    /// <summary>
    /// Invoked when a player made a change.
    /// </summary>
    public event OnEventGamePlayerMadeChange Ev_PlayerMadeChange;

    /// <summary>
    /// Used to notify the game play when a player make an error on the kick (hit). Used for example in 2line direct or action.
    /// </summary>
    public event OnEventPlayerTrickMadeFromSecondLine Ev_PlayerTrickMadeFromSecondLineError;

    /// <summary>
    /// Invoked when a player made some trick on ball too late
    /// </summary>
    public event OnEventPlayerTrickMadeTooLate Ev_PlayerTrickMadeTooLate;

    /// <summary>
    /// Invoked when player preparing to kick the ball
    /// </summary>
    public event OnEventPlayerPreparingForStrike Ev_PlayerPreparingForStrike;

    /// <summary>
    /// Event to communicate when a starting a serving game preparation.
    /// </summary>
    public event OnEventGameServingPreparePositions Ev_GameServingPreparePositions;

    /// <summary>
    /// Event to communicate when a playing team is on position and all serving positions are ready.
    /// </summary>
    public event OnEventTeamReadyToServe Ev_GameServingOnPositions;

    /// <summary>
    /// Event communicating that the team is ready to start the next play. This call is always made before the team change
    /// </summary>
    public event OnEventTeamReadyForNextPlayBeforeChange Ev_TeamReadyForNextPlayBeforeChange;

    /// <summary>
    /// Event communicating that the team is ready to start the next play. This call is always made after the team change
    /// </summary>
    public event OnEventTeamReadyForNextPlayAfterChange Ev_TeamReadyForNextPlayAfterChange;

    /// <summary>
    /// Event communicating that the team is ready to start the next play. This call is always made after the team playing starts the team challenge.
    /// </summary>
    public event OnEventTeamReadyForNextPlayAfterMotivationTalk Ev_TeamReadyForNextPlayAfterMotivationTalk;

    /// <summary>
    /// Event communicating that the team is ready to start the next play
    /// </summary>
    public event OnEventTeamReadyForNextPlay Ev_TeamReadyForNextPlay;

    /// <summary>
    /// Event communicating that the team is ready to start the next play after a team has scored new set
    /// </summary>
    public event OnEventTeamReadyForNextPlayAfterScoredSet Ev_TeamReadyForNextPlayAfterScoredSet;

    /// <summary>
    /// Event to communicate when a player on the playing team selected has set the block and all the team is ready.
    /// </summary>
    public event OnEventTeamBlockSet Ev_TeamBlockSet;

    /// <summary>
    /// Event raised when a block selected and the team has cleared the line positions.
    /// </summary>
    public event OnEventTeamBlockCleared Ev_TeamBlockCleared;

    /// <summary>
    /// Event invoked when a team has made a play after the block was set. This will notify all subscribers
    /// that the team has made their decision and moves the last blocker to a position previously selected.
    /// Note that the positions will be dependent on the team position favorites.
    /// </summary>
    public event OnEventTeamStrikerSelected Ev_TeamStrikerSelected;

    /// <summary>
    /// Event communicating that a team scored a point and all related control is done.
    /// </summary>
    public event OnEventTeamScoredPoint Ev_TeamScoredPoint;

    /// <summary>
    /// Event communicating that a team scored a point and the score is updated
    /// </summary>
    public event OnEventTeamScoredPointUpdated Ev_TeamScoredPointUpdated;

    /// <summary>
    /// Event to communicate when the game state has changed from Match Point to Match Challenge.
    /// </summary>
    public event OnEventTeamTookChallenge Ev_TeamTookChallenge;

    /// <summary>
    /// Event to communicate when a team has scored a point and the point will be counted.
    /// </summary>
    public event OnEventTeamScoredPointChanged Ev_TeamScoredPointChanged;

    /// <summary>
    /// Event used to notify that the team has scored a set before the UI should be update and player
    /// should normalized the score.
    /// </summary>
    public event OnEventTeamScoredSetPrevious Ev_TeamScoredSetPrevious;

    /// <summary>
    /// Event used to notify that the team has scored a set after all sets and points was normalized.
    /// </summary>
    public event OnEventTeamScoredSet Ev_TeamScoredSet;

    /// <summary>
    /// Event used to notify that the team is reaching point when set will be won.
    /// </summary>
    public event OnEventTeamIsSetPoint Ev_IsSetPoint;

    /// <summary>
    /// Event used to notify that the team is reaching point when match will be won.
    /// </summary>
    public event OnEventTeamIsMatchPoint Ev_IsMatchPoint;

    /// <summary>
    /// Event to communicate that the team can start a block.
    /// </summary>
    public event OnEventTeamStartedBlock Ev_TeamStartedBlock;

    /// <summary>
    /// Event used to notify that the team has scored enough sets to win before the animation is shown.
    /// </summary>
    public event OnEventTeamWonMatchPrevious Ev_TeamWonMatchPrevious;

    /// <summary>
    /// Event used to notify that the team has scored match.
    /// </summary>
    public event OnEventTeamWonMatch Ev_TeamWonMatch;

    /// <summary>
    /// Event used to notify that the team has team after changing the fields.
    /// </summary>
    public event OnEventTeamAfterChanging Ev_TeamAfterChanging;

    /// <summary>
    /// Event used to notify that the team has changed the players after changing the fields.
    /// </summary>
    public event OnEventTeamChangedPlayersStarted Ev_TeamChangedPlayersStarted;

    /// <summary>
    /// Event used to notify that a motivation dialog will appear.
    /// </summary>
    public event OnEventTeamMotivationDialogWillShow Ev_TeamMotivationDialogWillShow;

    /// <summary>
    /// Event used to notify that the team has start motivation talk.
    /// </summary>
    public event OnEventTeamMotivationTalkStarted Ev_TeamMotivationTalkStarted;

    /// <summary>
    /// Event used to notify that the team has finished motivation talk.
    /// </summary>
    public event OnEventTeamMotivationTalkFinished Ev_TeamMotivationTalkFinished;

    /// <summary>
    /// Event used to notify that a team has started the coach time.
    /// </summary>
    public event OnEventTeamTrainerTimeStarted Ev_TeamCoachTimeStarted;

    /// <summary>
    /// Event used to notify that the coach time has finished.
    /// </summary>
    public event OnEventTeamCoachTimeFinished Ev_TeamTrainerTimeFinished;

    /// <summary>
    /// Event used to notify the game that a team (game rules served the first ball)
    /// </summary>
    public event OnEventTeamServedBall Ev_TeamServedBall;

    /// <summary>
    /// Event used to notify the change in touch count.
    /// </summary>
    public event OnEventTeamTouchCountChanged Ev_TeamTouchCountChanged;

    /// <summary>
    /// Event used to notify that the NET was passed
    /// </summary>
    public event OnEventBallPassedNet Ev_BallPassedNet;

    /// <summary>
    /// Event used to notify that the ball touched the antenna.
    /// </summary>
    public event OnEventBallTouchedAntena Ev_BallTouchedAntenna;

    /// <summary>
    /// Event used to notify the ball touch the stadium
    /// </summary>
    public event OnEventBallTouchedStadium Ev_BallTouchedStadium;

    /// <summary>
    /// Event used to notify the ball touched the Arena
    /// </summary>
    public event OnEventBallTouchedArena Ev_BallTouchedArena;

    /// <summary>
    /// Event notifying that the ball made a contect with the net (may be a wrong action)
    /// </summary>
    public event OnEventBallTouchedNet Ev_BallTouchedNet;

    /// <summary>
    /// Event notifying that the ball touched net in previous state after scored a point.
    /// </summary>
    public event OnEventBallTouchedNet Ev_BallTouchedNetPrevious;

    /// <summary>
    /// Event used to notify that the ball trajectory has changed since there was forces on it.
    /// </summary>
    public event OnEventBallTrajectoryChanged Ev_BallTrajectoryChanged;

    /// <summary>
    /// Event used to notify when a player has touched the ball.
    /// </summary>
    public event OnEventPlayerTouchedBall Ev_PlayerTouchedBall;

    /// <summary>
    /// Event used to notify when a player has touched the ball previous to improve prediction.
    /// </summary>
    public event OnEventPlayerTouchedBall Ev_PlayerTouchedBallPrevious;

    /// <summary>
    /// Event used to notify all subscribers when a player is the Ball Setter.
    /// </summary>
    public event OnSetterSelected Ev_SetterSelected;

    /// <summary>
    /// Event used to notify that the game was not played properly.
    /// </summary>
    public event OnEventGamePlayError Ev_GamePlayError;

    /// <summary>
    /// Event used to notify subscribers that the UISafeArea should be refreshed.
    /// </summary>
    public event OnUseSafeArea Ev_UseSafeArea;

    /// <summary>
    /// Event to notify all subscribers that the game UI small is active and must be enlarged.
    /// </summary>
    public event OnItemEnlarged Ev_ItemEnlarged;

    /// <summary>
    /// Event to notify subscribers that a canvas was scaled so all text fields should update accordingly. Notice that if only
    /// one specific UITextField must be notified the identifier is used.
    /// </summary>
    public event OnCanvasScaled Ev_CanvasScaled;


    /// <summary>
    /// Single entry point for raising match events. The name picks the specific event, and each
    /// payload is cast with "as". A payload of the wrong type reaches subscribers as null, or as
    /// the fallback value chosen by the matching Invoke method. A name with no case here raises no
    /// specific event, but the catch-all Ev_Events still receives it.
    /// </summary>
    public void InvokeEvent(En_EventsNames vrpName, object vrpAdditionalObject, object vrpSender)
    {
        // The try only wraps the specific event. Whatever a specific subscriber throws is logged
        // and does not stop the catch-all below or the caller.
        try
        {
            // Argument roles are not uniform across cases. Some events read their data from
            // vrpAdditionalObject, some from vrpSender, some from both, and some ignore both.
            // Callers must pass each object in the slot its case reads.
            switch (vrpName)
            {
                // Only the additional object is used, as the trajectory info. The sender is
                // ignored.
                case En_EventsNames.BallTrajectoryUpdated:
                    {
                        InvokeBallTrajectoryChanged(vrpAdditionalObject as BallTrajectoryChangedEvent);
                        break;
                    }

                // The state comes boxed in the additional object and the rules come as the sender.
                // InvokeEventGameStateChanged falls back on the sender when the state is missing.
                case En_EventsNames.GameStateChanged:
                    {
                        // Casting to a nullable enum lets a missing or non-enum payload arrive as
                        // null instead of throwing.
                        InvokeEventGameStateChanged(vrpAdditionalObject as En_GameState?, vrpSender as GameRules);
                        break;
                    }

                // The touch info is the additional object and the touching player is the sender.
                case En_EventsNames.PlayerTouchedBall:
                    {
                        InvokeEventPlayerTouchedBall(vrpAdditionalObject as PlayerTouchedBallInfo, vrpSender as PlayerScript);
                        break;
                    }

                // Same argument layout as PlayerTouchedBall, routed to the separate Previous
                // event.
                case En_EventsNames.PlayerTouchedBallPrevious:
                    {
                        InvokeEventPlayerTouchedBallPrevious(vrpAdditionalObject as PlayerTouchedBallInfo, vrpSender as PlayerScript);
                        break;
                    }

                // A boxed Vector3 goes in the additional object and the strike info goes in the
                // sender slot, the reverse of most other cases.
                case En_EventsNames.PlayerPreparingForStrike:
                    {
                        InvokeEventPlayerPreparingFroStrike(vrpAdditionalObject as Vector3?, vrpSender as PlayerActionStrikeInfo);
                        break;
                    }

                // The serving team id is passed boxed as the additional object. A missing id
                // becomes 0 further down.
                case En_EventsNames.GameServing:
                    {
                        InvokeGameServing(vrpAdditionalObject as int?, vrpSender as GameRules);
                        break;
                    }

                // The team is the additional object and its TeamServePositions is the sender.
                case En_EventsNames.TeamPlayersServingOnPositions:
                    {
                        InvokeGameServingOnPositions(vrpAdditionalObject as TeamScript, vrpSender as TeamServePositions);
                        break;
                    }

                // The serving player is the additional object and the serving rules are the
                // sender.
                case En_EventsNames.TeamServedBall:
                    {
                        InvokeTeamServedBall(vrpAdditionalObject as PlayerScript, vrpSender as GameRulesServing);
                        break;
                    }

                // The touch info is the additional object and the GameRules is the sender.
                case En_EventsNames.TeamPlayTouchCountChanged:
                    {
                        InvokeEventTeamTouchCountChanged(vrpAdditionalObject as PlayerTouchedBallInfo, vrpSender as GameRules);
                        break;
                    }

                // Only the additional object is read. The sender is dropped.
                case En_EventsNames.TeamStrikerSelected:
                    {
                        InvokeTeamStrikerSelected(vrpAdditionalObject as TeamStrikeSelectedInfo);
                        break;
                    }

                // Only the sender is read, as the TeamPositionController.
                case En_EventsNames.TeamBlockSet:
                    {
                        InvokeTeamBlockSet(vrpSender as TeamPositionController);
                        break;
                    }

                // Only the sender is read, as the TeamPositionController.
                case En_EventsNames.TeamBlockCleared:
                    {
                        InvokeTeamBlockCleared(vrpSender as TeamPositionController);
                        break;
                    }

                // The team id is boxed in the additional object. A missing id becomes 0 in
                // InvokeEventTeamStartedBlock.
                case En_EventsNames.TeamStartedBlock:
                    {
                        InvokeEventTeamStartedBlock(vrpAdditionalObject as int?, vrpSender as TeamPlayBlockController);
                        break;
                    }

                // All five ready-for-next-play cases read only the sender, as the TeamScript.
                case En_EventsNames.TeamReadyForNextPlayBeforeChange:
                    {
                        InvokeEventTeamReadyForNextPlayBeforeChange(vrpSender as TeamScript);
                        break;
                    }

                case En_EventsNames.TeamReadyForNextPlayAfterChange:
                    {
                        InvokeEventTeamReadyForNextPlayAfterChange(vrpSender as TeamScript);
                        break;
                    }

                case En_EventsNames.TeamReadyForNextPlayAfterMotivationTalk:
                    {
                        InvokeEventTeamReadyForNextPlayAfterMotivationTalk(vrpSender as TeamScript);
                        break;
                    }

                case En_EventsNames.TeamReadyForNextPlay:
                    {
                        InvokeEventTeamReadyForNextPlay(vrpSender as TeamScript);
                        break;
                    }

                case En_EventsNames.TeamReadyForNextPlayAfterScoredSet:
                    {
                        InvokeEventTeamReadyForNextPlayAfterScoredSet(vrpSender as TeamScript);
                        break;
                    }

                // The crossing position is boxed in the additional object and the ball is the
                // sender.
                case En_EventsNames.BallPassedNet:
                    {
                        InvokeBallPassedNet(vrpAdditionalObject as Vector3?, vrpSender as BallScript);
                        break;
                    }

                // Carries no data. Both payload arguments only reach the catch-all.
                case En_EventsNames.BallTouchedNetPrevious:
                    {
                        InvokeBallTouchedNetPrevious();
                        break;
                    }

                case En_EventsNames.BallTouchedNet:
                    {
                        InvokeBallTouchedNet();
                        break;
                    }

                // Only the position is read. A missing position becomes Vector3.zero.
                case En_EventsNames.BallTouchedStadium:
                    {
                        InvokeBallTouchedStadium(vrpAdditionalObject as Vector3?);
                        break;
                    }

                // Only the position is read. A missing position becomes Vector3.zero.
                case En_EventsNames.BallTouchedArena:
                    {
                        InvokeBallTouchedArena(vrpAdditionalObject as Vector3?);
                        break;
                    }

                // This name has no dedicated event. It only raises Ev_GamePlayError, plus the
                // catch-all.
                case En_EventsNames.BallTouchedOutsideArena:
                    {
                        InvokeBallTouchedOutsideArena();
                        break;
                    }

                // Besides Ev_BallTouchedAntenna, this case also raises Ev_GamePlayError.
                case En_EventsNames.BallTouchedAntena:
                    {
                        InvokeBallTouchedAntena(vrpAdditionalObject as Vector3?, vrpSender as AntennaScript);
                        break;
                    }

                // The point count is boxed in the additional object. A missing count becomes 0.
                case En_EventsNames.GameTeamScoredPoint:
                    {
                        InvokeTeamScoredPoint(vrpAdditionalObject as int?, vrpSender as GameRulesPoints);
                        break;
                    }

                // Points may come either as the additional object or as the sender. The additional
                // object wins when both are set.
                case En_EventsNames.GameTeamScoredPointUpdated:
                    {
                        InvokeTeamScoredPointUpdated(vrpAdditionalObject as GameRulesPoints, vrpSender as GameRulesPoints);
                        break;
                    }

                // The challenging team is the additional object and the challenge rules are the
                // sender.
                case En_EventsNames.TeamTookChallenge:
                    {
                        InvokeTeamTookChallenge(vrpAdditionalObject as TeamScript, vrpSender as GameRulesChallenge);
                        break;
                    }

                // Same either-slot rule as GameTeamScoredPointUpdated: the additional object
                // first, then the sender.
                case En_EventsNames.GameTeamScorePointChanged:
                    {
                        InvokeTeamScoredPointChanged(vrpAdditionalObject as GameRulesPoints, vrpSender as GameRulesPoints);
                        break;
                    }

                // From here through GameTeamIsMatchPoint only the sender is read, as the
                // GameRulesPoints.
                case En_EventsNames.GameTeamScoredSetPrevoius:
                    {
                        InvokeTeamScoredSetPrevoius(vrpSender as GameRulesPoints);
                        break;
                    }

                case En_EventsNames.GameTeamScoredSet:
                    {
                        InvokeTeamScoredSet(vrpSender as GameRulesPoints);
                        break;
                    }

                case En_EventsNames.GameTeamWonMatchPrevious:
                    {
                        InvokeTeamWonMatchPrevious(vrpSender as GameRulesPoints);
                        break;
                    }

                case En_EventsNames.GameTeamWonMatch:
                    {
                        InvokeTeamWonMatch(vrpSender as GameRulesPoints);
                        break;
                    }

                case En_EventsNames.GameTeamIsSetPoint:
                    {
                        InvokeIsSetPoint(vrpSender as GameRulesPoints);
                        break;
                    }

                case En_EventsNames.GameTeamIsMatchPoint:
                    {
                        InvokeIsMatchPoint(vrpSender as GameRulesPoints);
                        break;
                    }

                // The load, ready and camera-ready events read only the sender, as the GameRules.
                case En_EventsNames.GameWasLoaded:
                    {
                        InvokeEventGameWasLoaded(vrpSender as GameRules);
                        break;
                    }

                case En_EventsNames.GameWasLoadedPost:
                    {
                        InvokeEventGameWasLoadedPost(vrpSender as GameRules);
                        break;
                    }

                case En_EventsNames.GameIsReady:
                    {
                        InvokeEventGameIsReady(vrpSender as GameRules);
                        break;
                    }

                case En_EventsNames.GameIsCameraReady:
                    {
                        InvokeEventGameIsCameraReady(vrpSender as GameRules);
                        break;
                    }

                // The pause, resume and tutorial events carry no data.
                case En_EventsNames.GameWasPaused:
                    {
                        InvokeEventGameWasPaused();
                        break;
                    }

                case En_EventsNames.GameIsResumed:
                    {
                        InvokeEventGameIsResumed();
                        break;
                    }

                case En_EventsNames.GameTutorialShown:
                    {
                        InvokeEventGameTutorialShown();
                        break;
                    }

                case En_EventsNames.GameTutorialClose:
                    {
                        InvokeEventGameTutorialClose();
                        break;
                    }

                // Only the sender is read, as the TeamChangeController.
                case En_EventsNames.TeamChangedPlayersStarted:
                    {
                        InvokeEventTeamChangedPlayersStarted(vrpSender as TeamChangeController);
                        break;
                    }

                case En_EventsNames.TeamAfterChanging:
                    {
                        InvokeEventTeamAfterChanging(vrpSender as TeamChangeController);
                        break;
                    }

                case En_EventsNames.TeamMotivationTalkStarted:
                    {
                        InvokeEventTeamMotivationTalkStarted();
                        break;
                    }

                case En_EventsNames.TeamMotivationTalkFinished:
                    {
                        InvokeEventTeamMotivationTalkFinished();
                        break;
                    }

                case En_EventsNames.TeamMotivationTalkDialogWillShow:
                    {
                        InvokeEventTeamMotivationDialogWillShow();
                        break;
                    }

                // Only the sender is read, as the team taking the coach time.
                case En_EventsNames.TeamTrainerTimeStarted:
                    {
                        InvokeEventTeamTrainerTimeStarted(vrpSender as TeamScript);
                        break;
                    }

                // Only the additional object is read, as the motivation info list. A different
                // type arrives as null.
                case En_EventsNames.TeamTrainerTimeFinished:
                    {
                        InvokeEventTeamTrainerTimeFinished(vrpAdditionalObject as List<PlayerCoachTimeInfo>);
                        break;
                    }

                case En_EventsNames.GamePlayerMadeChange:
                    {
                        InvokeGamePlayerMadeChange();
                        break;
                    }

                case En_EventsNames.GameRequestTrainerTime:
                    {
                        InvokeGameRequestTrainerTime();
                        break;
                    }

                case En_EventsNames.SwipeIntention:
                    {
                        InvokeSwipeIntention();
                        break;
                    }

                case En_EventsNames.Swipe:
                    {
                        InvokeSwipe();
                        break;
                    }

                // The setter comes in the additional object, not the sender.
                case En_EventsNames.SetterSelected:
                    {
                        InvokeSetterSelected(vrpAdditionalObject as PlayerScript);
                        break;
                    }

                case En_EventsNames.UseSafeArea:
                    {
                        InvokeUseSafeArea();
                        break;
                    }

                case En_EventsNames.ItemEnlarged:
                    {
                        InvokeItemEnlarged();
                        break;
                    }

                // The player is the additional object. The sender is forwarded untyped, so it can
                // be any object.
                case En_EventsNames.PlayerMadeErrorTrickStrike:
                    {
                        InvokeEventPlayerMadeErrorTrickFrom2Line(vrpAdditionalObject as PlayerScript, vrpSender);
                        break;
                    }

                // Only the untyped sender is forwarded.
                case En_EventsNames.PlayerMadeTrickStrikeTooLate:
                    {
                        InvokeEventPlayerMadeTrickTooLate(vrpSender);
                        break;
                    }

                // The identifier is the additional object. When it is not a string, subscribers
                // get null.
                case En_EventsNames.CanvasScaled:
                    {
                        InvokeCanvasScaled(vrpAdditionalObject as string);
                        break;
                    }
            }
        }
        catch (Exception e)
        {
            // Only the message is logged, not the stack trace. A multicast delegate stops at the
            // first subscriber that throws, so later subscribers of that specific event are
            // skipped for this call.
            Debug.LogError("EM ERRROR for event " + vrpName.ToString() + " msg: " + e.Message);
        }

        // Runs after the specific event and outside the try. It fires even when the specific
        // subscribers threw, and its own exceptions propagate to the caller of InvokeEvent. It
        // receives the raw, uncast arguments.
        if (Ev_Events!=null)
        {
            Ev_Events(vrpName, vrpAdditionalObject, vrpSender);
        }
    }

    /// <summary>
    /// The null check skips the call when nobody has subscribed. This check-then-invoke pattern is
    /// repeated by every Invoke method below.
    /// </summary>
    private void InvokeGameRequestTrainerTime()
    {
        if (Ev_GameRequestTrainerTime != null)
        {
            Ev_GameRequestTrainerTime();
        }
    }

    private void InvokeGamePlayerMadeChange()
    {
        if (Ev_PlayerMadeChange != null)
        {
            Ev_PlayerMadeChange();
        }
    }

    /// <summary>
    /// Invokes |Ev_BallTrajectoryChanged|.
    /// </summary>
    private void InvokeBallTrajectoryChanged(BallTrajectoryChangedEvent vrpEventInfo)
    {
        if (Ev_BallTrajectoryChanged != null)
        {
            Ev_BallTrajectoryChanged(vrpEventInfo);
        }
    }

    /// <summary>
    /// Invokes |Ev_TeamBlockSet|
    /// </summary>
    /// <param name="vrpSender">(TeamPositionController) the team position controller that sends the event</param>
    private void InvokeTeamBlockSet(TeamPositionController vrpSender)
    {
        if (Ev_TeamBlockSet != null)
        {
            Ev_TeamBlockSet(vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_TeamBlockCleared|.
    /// </summary>
    /// <param name="vrpSender">|(TeamPositionController)| the team position controller that sends the event</param>
    private void InvokeTeamBlockCleared(TeamPositionController vrpSender)
    {
        if (Ev_TeamBlockCleared != null)
        {
            Ev_TeamBlockCleared(vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_TeamStrikerSelected|.
    /// </summary>
    /// <param name="vrpAdditionalObject">(object) |TeamStrikeSelectedInfo| struct with player and team info</param>
    private void InvokeTeamStrikerSelected(TeamStrikeSelectedInfo vrpAdditionalObject)
    {
        if (Ev_TeamStrikerSelected != null)
        {
            Ev_TeamStrikerSelected(vrpAdditionalObject);
        }
    }

    /// <summary>
    /// Invokes |Ev_TeamTookChallenge|.
    /// </summary>
    private void InvokeTeamTookChallenge(TeamScript vrpTeam, GameRulesChallenge vrpSender)
    {
        if (Ev_TeamTookChallenge != null)
        {
            Ev_TeamTookChallenge(vrpTeam, vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_GameWasLoaded|.
    /// </summary>
    private void InvokeEventGameWasLoaded(GameRules vrpSender)
    {
        if (Ev_GameWasLoaded != null)
        {
            Ev_GameWasLoaded(vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_GameWasLoadedPost|.
    /// </summary>
    private void InvokeEventGameWasLoadedPost(GameRules vrpSender)
    {
        if (Ev_GameWasLoadedPost != null)
        {
            Ev_GameWasLoadedPost(vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_GameIsReady|
    /// </summary>
    private void InvokeEventGameIsReady(GameRules vrpSender)
    {
        if (Ev_GameIsReady != null)
        {
            Ev_GameIsReady(vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_GameIsCameraReady|
    /// </summary>
    private void InvokeEventGameIsCameraReady(GameRules vrpSender)
    {
        if (Ev_GameIsCameraReady != null)
        {
            Ev_GameIsCameraReady(vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_GameWasPaused|
    /// </summary>
    private void InvokeEventGameWasPaused()
    {
        if (Ev_GameWasPaused != null)
        {
            Ev_GameWasPaused();
        }
    }

    /// <summary>
    /// Invokes |Ev_GameIsResumed|
    /// </summary>
    private void InvokeEventGameIsResumed()
    {
        if (Ev_GameIsResumed != null)
        {
            Ev_GameIsResumed();
        }
    }

    /// <summary>
    /// Invokes |Ev_GameTutorialShown|
    /// </summary>
    private void InvokeEventGameTutorialShown()
    {
        if (Ev_GameTutorialShown != null)
        {
            Ev_GameTutorialShown();
        }
    }

    /// <summary>
    /// Invokes |Ev_GameTutorialClose|
    /// </summary>
    private void InvokeEventGameTutorialClose()
    {
        if (Ev_GameTutorialClose != null)
        {
            Ev_GameTutorialClose();
        }
    }

    /// <summary>
    /// Invokes |Ev_TeamStartedBlock|.
    /// </summary>
    /// <param name="vrpTeam">(int?) the team is the serving team</param>
    /// <param name="vrpSender">(TeamPlayBlockController) TeamPlayBlockController that invokes the event</param>
    private void InvokeEventTeamStartedBlock(int? vrpTeam, TeamPlayBlockController vrpSender)
    {
        // A missing or non-int payload becomes team id 0. Subscribers cannot tell that apart from
        // a real id of 0.
        int liTeamId = vrpTeam.HasValue ? (int)vrpTeam : 0;

        if (Ev_TeamStartedBlock != null)
        {
            Ev_TeamStartedBlock(liTeamId, vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_PlayerPreparingForStrike|.
    /// </summary>
    /// <param name="vrpPosition">(Vector3?) the position should be where the ball should be when performing
    /// the strike.</param>
    /// <param name="vrpSender">(PlayerActionStrikeInfo) the strike info</param>
    private void InvokeEventPlayerPreparingFroStrike(Vector3? vrpPosition, PlayerActionStrikeInfo vrpSender)
    {
        // A missing position becomes Vector3.zero, which subscribers cannot tell apart from a real
        // strike at the origin.
        Vector3 lvPosition = vrpPosition.HasValue ? (Vector3)vrpPosition : Vector3.zero;

        if (Ev_PlayerPreparingForStrike != null)
        {
            Ev_PlayerPreparingForStrike(lvPosition, vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_GameStateChanged|.
    /// </summary>
    /// <param name="vrpGameState">(En_GameState?) the enumerator with the new game state.</param>
    /// <param name="vrpSender">(|GameRules|) the sender component for the event.</param>
    private void InvokeEventGameStateChanged(En_GameState? vrpGameState, GameRules vrpSender)
    {
        // The state is resolved in order. An explicit state wins. Otherwise the sender's
        // Pr_GameState is used. With no sender either, PointPause is used. For example, a null
        // state with a sender whose Pr_GameState is X yields X.
        En_GameState lGameState = vrpGameState == null ? vrpSender == null ? En_GameState.PointPause : vrpSender.Pr_GameState : (En_GameState)vrpGameState;

        if (Ev_GameStateChanged != null)
        {
            Ev_GameStateChanged(lGameState, vrpSender);
        }
    }

    /// <summary>
    /// Invokes event |Ev_TeamReadyForNextPlayBeforeChange|
    /// </summary>
    /// <param name="vrpTeam">
    /// <para>(TeamScript) team script object that fires the event</para>
    /// </param>>
    private void InvokeEventTeamReadyForNextPlayBeforeChange(TeamScript vrpTeam)
    {
        if (Ev_TeamReadyForNextPlayBeforeChange != null)
        {
            Ev_TeamReadyForNextPlayBeforeChange(vrpTeam);
        }
    }

    /// <summary>
    /// Invokes event |Ev_TeamReadyForNextPlayAfterChange|
    /// </summary>
    /// <param name="vrpTeam">
    /// <para>(TeamScript) team script object that fires the event</para>
    /// </param>>
    private void InvokeEventTeamReadyForNextPlayAfterChange(TeamScript vrpTeam)
    {
        if (Ev_TeamReadyForNextPlayAfterChange != null)
        {
            Ev_TeamReadyForNextPlayAfterChange(vrpTeam);
        }
    }


    /// <summary>
    /// Invokes event |Ev_TeamReadyForNextPlayAfterMotivationTalk|
    /// </summary>
    /// <param name="vrpTeam">
    /// <para>(TeamScript) team script object that fires the event</para>
    /// </param>>
    private void InvokeEventTeamReadyForNextPlayAfterMotivationTalk(TeamScript vrpTeam)
    {
        if (Ev_TeamReadyForNextPlayAfterMotivationTalk != null)
        {
            Ev_TeamReadyForNextPlayAfterMotivationTalk(vrpTeam);
        }
    }

    /// <summary>
    /// Invokes event |Ev_TeamReadyForNextPlay|
    /// </summary>
    /// <param name="vrpTeam">
    /// <para>(TeamScript) team script object that fires the event</para>
    /// </param>>
    private void InvokeEventTeamReadyForNextPlay(TeamScript vrpTeam)
    {
        if (Ev_TeamReadyForNextPlay != null)
        {
            Ev_TeamReadyForNextPlay(vrpTeam);
        }
    }

    /// <summary>
    /// Invokes event |Ev_TeamReadyForNextPlayAfterScoredSet|
    /// </summary>
    /// <param name="vrpTeam">
    /// <para>(TeamScript) team script object that fires the event</para>
    /// </param>>
    private void InvokeEventTeamReadyForNextPlayAfterScoredSet(TeamScript vrpTeam)
    {
        if (Ev_TeamReadyForNextPlayAfterScoredSet != null)
        {
            Ev_TeamReadyForNextPlayAfterScoredSet(vrpTeam);
        }
    }


    /// <summary>
    /// Invokes |Ev_TeamTouchCountChanged|.
    /// </summary>
    private void InvokeEventTeamTouchCountChanged(PlayerTouchedBallInfo vrpInfo, GameRules vrpSender)
    {
        if (Ev_TeamTouchCountChanged != null)
        {
            Ev_TeamTouchCountChanged(vrpInfo, vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_TeamServedBall|.
    /// </summary>
    private void InvokeTeamServedBall(PlayerScript vrpPlayer, GameRulesServing vrpSender)
    {
        if (Ev_TeamServedBall != null)
        {
            Ev_TeamServedBall(vrpPlayer, vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_BallTouchedAntenna|.
    /// </summary>
    private void InvokeBallTouchedAntena(Vector3? vrpPosition, AntennaScript vrpSender)
    {
        // A missing position becomes Vector3.zero, the same as for the other ball-position events.
        Vector3 lvPosition = vrpPosition.HasValue ? (Vector3)vrpPosition : Vector3.zero;

        if (Ev_BallTouchedAntenna != null)
        {
            Ev_BallTouchedAntenna(lvPosition, vrpSender);
        }

        // Called after the antenna subscribers and regardless of whether any exist. Every antenna
        // touch therefore also counts as a play error.
        InvokeGamePlayError();
    }

    /// <summary>
    /// Invokes |Ev_BallPassedNet|.
    /// </summary>
    private void InvokeBallPassedNet(Vector3? vrpPosition, BallScript vrpSender)
    {
        // A missing crossing position becomes Vector3.zero.
        Vector3 lvPosition = vrpPosition.HasValue ? (Vector3)vrpPosition : Vector3.zero;

        if (Ev_BallPassedNet != null)
        {
            Ev_BallPassedNet(lvPosition, vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_IsSetPoint|.
    /// </summary>
    private void InvokeIsSetPoint(GameRulesPoints vrpPoints)
    {
        if (Ev_IsSetPoint != null)
        {
            Ev_IsSetPoint(vrpPoints);
        }
    }

    /// <summary>
    /// Invokes |Ev_IsMatchPoint|.
    /// </summary>
    private void InvokeIsMatchPoint(GameRulesPoints vrpPoints)
    {
        if (Ev_IsMatchPoint != null)
        {
            Ev_IsMatchPoint(vrpPoints);
        }
    }

    /// <summary>
    /// Invokes |Ev_TeamScoredPointChanged|.
    /// </summary>
    private void InvokeTeamScoredPointChanged(GameRulesPoints vrpPoints1, GameRulesPoints vrpPoints2)
    {
        if (Ev_TeamScoredPointChanged != null)
        {
            // The additional object is preferred and the sender is the fallback. When both are
            // null, subscribers get null.
            Ev_TeamScoredPointChanged(vrpPoints1 == null ? vrpPoints2 : vrpPoints1);
        }
    }

    /// <summary>
    /// Invokes |Ev_TeamWonMatchPrevious|.
    /// </summary>
    private void InvokeTeamWonMatchPrevious(GameRulesPoints vrpSender)
    {
        if (Ev_TeamWonMatchPrevious != null)
        {
            Ev_TeamWonMatchPrevious(vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_TeamWonMatch|.
    /// </summary>
    private void InvokeTeamWonMatch(GameRulesPoints vrpSender)
    {
        if (Ev_TeamWonMatch != null)
        {
            Ev_TeamWonMatch(vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_TeamScoredSetPrevious|.
    /// </summary>
    private void InvokeTeamScoredSetPrevoius(GameRulesPoints vrpSender)
    {
        if (Ev_TeamScoredSetPrevious != null)
        {
            Ev_TeamScoredSetPrevious(vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_TeamScoredSet|.
    /// </summary>
    private void InvokeTeamScoredSet(GameRulesPoints vrpSender)
    {
        if (Ev_TeamScoredSet != null)
        {
            Ev_TeamScoredSet(vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_TeamScoredPointUpdated|.
    /// </summary>
    private void InvokeTeamScoredPointUpdated(GameRulesPoints vrpPoints1, GameRulesPoints vrpPoints2)
    {
        if (Ev_TeamScoredPointUpdated != null)
        {
            // Same preference as InvokeTeamScoredPointChanged: the additional object first, then
            // the sender.
            Ev_TeamScoredPointUpdated(vrpPoints1 == null ? vrpPoints2 : vrpPoints1);
        }
    }


    /// <summary>
    /// Invokes |Ev_TeamScoredPoint|.
    /// </summary>
    private void InvokeTeamScoredPoint(int? vrpPoints, GameRulesPoints vrpSender)
    {
        // A missing count becomes 0 points.
        int points = vrpPoints == null ? 0 : (int)vrpPoints;

        if (Ev_TeamScoredPoint != null)
        {
            Ev_TeamScoredPoint(points, vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_TeamChangedPlayersStarted|.
    /// </summary>
    private void InvokeEventTeamChangedPlayersStarted(TeamChangeController vrpSender)
    {
        if (Ev_TeamChangedPlayersStarted != null)
        {
            Ev_TeamChangedPlayersStarted(vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_TeamAfterChanging|.
    /// </summary>
    private void InvokeEventTeamAfterChanging(TeamChangeController vrpSender)
    {
        if (Ev_TeamAfterChanging != null)
        {
            Ev_TeamAfterChanging(vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_PlayerTrickMadeFromSecondLineError|.
    /// </summary>
    private void InvokeEventPlayerMadeErrorTrickFrom2Line(PlayerScript vrpPlayer, object vrpSender)
    {
        if (Ev_PlayerTrickMadeFromSecondLineError != null)
        {
            Ev_PlayerTrickMadeFromSecondLineError(vrpPlayer, vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_PlayerTrickMadeTooLate|.
    /// </summary>
    private void InvokeEventPlayerMadeTrickTooLate(object vrpSender)
    {
        if (Ev_PlayerTrickMadeTooLate != null)
        {
            Ev_PlayerTrickMadeTooLate(vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_TeamMotivationDialogWillShow|.
    /// </summary>
    private void InvokeEventTeamMotivationDialogWillShow()
    {
        if (Ev_TeamMotivationDialogWillShow != null)
        {
            Ev_TeamMotivationDialogWillShow();
        }
    }

    /// <summary>
    /// Invokes |Ev_TeamMotivationTalkStarted|.
    /// </summary>
    private void InvokeEventTeamMotivationTalkStarted()
    {
        if (Ev_TeamMotivationTalkStarted != null)
        {
            Ev_TeamMotivationTalkStarted();
        }
    }

    /// <summary>
    /// Invokes |Ev_TeamMotivationTalkFinished|.
    /// </summary>
    private void InvokeEventTeamMotivationTalkFinished()
    {
        if (Ev_TeamMotivationTalkFinished != null)
        {
            Ev_TeamMotivationTalkFinished();
        }
    }

    /// <summary>
    /// Invokes |Ev_TeamCoachTimeStarted|.
    /// </summary>
    private void InvokeEventTeamTrainerTimeStarted(TeamScript vrpTeamScript)
    {
        if (Ev_TeamCoachTimeStarted != null)
        {
            Ev_TeamCoachTimeStarted(vrpTeamScript);
        }
    }

    /// <summary>
    /// Invokes |Ev_TeamTrainerTimeFinished|.
    /// </summary>
    private void InvokeEventTeamTrainerTimeFinished(List<PlayerCoachTimeInfo> vrpTrainerTimeMotivationInfoList)
    {
        if (Ev_TeamTrainerTimeFinished != null)
        {
            Ev_TeamTrainerTimeFinished(vrpTrainerTimeMotivationInfoList);
        }
    }

    /// <summary>
    /// Invokes |Ev_PlayerTouchedBall|.
    /// </summary>
    private void InvokeEventPlayerTouchedBall(PlayerTouchedBallInfo vrpAdditionalObject, PlayerScript vrpSender)
    {
        if (Ev_PlayerTouchedBall != null)
        {
            Ev_PlayerTouchedBall(vrpAdditionalObject, vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_PlayerTouchedBallPrevious|.
    /// </summary>
    private void InvokeEventPlayerTouchedBallPrevious(PlayerTouchedBallInfo vrpAdditionalObject, PlayerScript vrpSender)
    {
        if (Ev_PlayerTouchedBallPrevious != null)
        {
            Ev_PlayerTouchedBallPrevious(vrpAdditionalObject, vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_GameServingPreparePositions|.
    /// </summary>
    private void InvokeGameServing(int? vrpTeamServingId, GameRules vrpSender)
    {
        // A missing serving team id becomes 0.
        int liTeamId = vrpTeamServingId == null ? 0 : (int)vrpTeamServingId;

        if (Ev_GameServingPreparePositions != null)
        {
            Ev_GameServingPreparePositions(liTeamId, vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_GameServingOnPositions|.
    /// </summary>
    private void InvokeGameServingOnPositions(TeamScript vrpTeam, TeamServePositions vrpSender)
    {
        if (Ev_GameServingOnPositions != null)
        {
            Ev_GameServingOnPositions(vrpTeam, vrpSender);
        }
    }

    /// <summary>
    /// Invokes |Ev_BallTouchedNet|.
    /// </summary>
    private void InvokeBallTouchedNet()
    {
        if (Ev_BallTouchedNet != null)
        {
            Ev_BallTouchedNet();
        }
    }

    /// <summary>
    /// Invokes |Ev_BallTouchedNetPrevious|.
    /// </summary>
    private void InvokeBallTouchedNetPrevious()
    {
        if (Ev_BallTouchedNetPrevious != null)
        {
            Ev_BallTouchedNetPrevious();
        }
    }

    /// <summary>
    /// Invokes |Ev_BallTouchedStadium|.
    /// </summary>
    private void InvokeBallTouchedStadium(Vector3? vrpPostionTouched)
    {
        // A missing contact point becomes Vector3.zero.
        Vector3 lvPostionTouched = vrpPostionTouched == null ? Vector3.zero : (Vector3)vrpPostionTouched;

        if (Ev_BallTouchedStadium != null)
        {
            Ev_BallTouchedStadium(lvPostionTouched);
        }
    }

    /// <summary>
    /// Invokes |Ev_BallTouchedArena|.
    /// </summary>
    private void InvokeBallTouchedArena(Vector3? vrpPostionTouched)
    {
        // A missing contact point becomes Vector3.zero.
        Vector3 lvPostionTouched = vrpPostionTouched == null ? Vector3.zero : (Vector3)vrpPostionTouched;

        if (Ev_BallTouchedArena != null)
        {
            Ev_BallTouchedArena(lvPostionTouched);
        }
    }

    /// <summary>
    /// Invokes |Ev_GamePlayError| when the ball touched outside the arena.
    /// </summary>
    private void InvokeBallTouchedOutsideArena()
    {
        // This event has no subscriber list of its own. Listeners that need it must watch
        // Ev_GamePlayError or the catch-all.
        InvokeGamePlayError();
    }

    /// <summary>
    /// Invokes event |Ev_Swipe|.
    /// </summary>
    private void InvokeSwipe()
    {
        if (Ev_Swipe != null)
        {
            Ev_Swipe();
        }
    }

    /// <summary>
    /// Invokes |Ev_SwipeIntention|.
    /// </summary>
    private void InvokeSwipeIntention()
    {
        if (Ev_SwipeIntention != null)
        {
            Ev_SwipeIntention();
        }
    }

    /// <summary>
    /// Invokes event |Ev_GamePlayError|
    /// </summary>
    private void InvokeGamePlayError()
    {
        // Shared by the antenna and outside-arena paths, so one play error can come from either.
        if (Ev_GamePlayError != null)
        {
            Ev_GamePlayError();
        }
    }

    /// <summary>
    /// Invokes event |Ev_SetterSelected|
    /// </summary>
    /// <param name="vrpPlayer">
    /// <para>(PlayerScript) player script object that contains info</para>
    /// </param>>
    private void InvokeSetterSelected(PlayerScript vrpPlayer)
    {
        if (Ev_SetterSelected != null)
        {
            Ev_SetterSelected(vrpPlayer);
        }
    }

    /// <summary>
    /// Invokes |Ev_UseSafeArea|.
    /// </summary>
    private void InvokeUseSafeArea()
    {
        if (Ev_UseSafeArea != null)
        {
            Ev_UseSafeArea();
        }
    }

    /// <summary>
    /// Invokes |Ev_ItemEnlarged|.
    /// </summary>
    private void InvokeItemEnlarged()
    {
        if (Ev_ItemEnlarged != null)
        {
            Ev_ItemEnlarged();
        }
    }

    /// <summary>
    /// A null identifier is forwarded unchanged. Per the event's description, the identifier is how
    /// a single text field gets notified.
    /// </summary>
    private void InvokeCanvasScaled(string vrpIdentifier)
    {
        if (Ev_CanvasScaled != null)
        {
            Ev_CanvasScaled(vrpIdentifier);
        }
    }
}
