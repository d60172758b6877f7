/*
 * Drives an AI-controlled team's receive-and-pass turn. When the ball's trajectory changes toward
 * a chosen receiver, OnEventBallTrajectoryChangedPlayerSelected starts a fresh accuracy crosshair,
 * moves players and builds a plan through DecidePassParams. That plan rolls weighted chances
 * between a second-ball strike, a swipe attack and an ordinary pass to a picked teammate. The plan
 * lives in _aiPassInfo and _aiSwipeAttack until Reset clears them. For a swipe, FixedUpdate waits
 * until the crosshair scale reaches the planned size and calls HandleSwipeAttack; otherwise
 * OnPlayerCollidedWithBall freezes the crosshair at contact and turns its accuracy into the pass.
 */
#region usings

using System.Collections.Generic;
using Autofac;
using CommonNetworkLayer.Types;
using Core.Attributes;
using Core.Collections;
using Rules;
using Legacy.TeamsAndContenders.Types;
using TeamsAndContenders.Single;
using UnityEngine;

#endregion

namespace Legacy.TeamsAndContenders.Ai
{
   public class TeamGamePlayPassAI : TeamGamePlayPass
   {
      #region protected logic

      /// <summary>
      /// When set to one of the cases handled below, it overrides the random rolls: it forces the
      /// action index in SelectBestTypeAndPositionToPass or pushes the target sideways in
      /// SelectBestPositionToPass.
      /// </summary>
      public AiDebugPassReceive DebugAction;

      /// <summary>
      /// Armed by actions 1 and 5 in SelectBestTypeAndPositionToPass; FixedUpdate clears it when it
      /// fires HandleSwipeAttack, so one plan fires the swipe at most once.
      /// </summary>
      private bool _aiSwipeAttack;
      /// <summary>
      /// Plan for the current ball, built only when a trajectory change carries TouchBallInfo;
      /// while it is null, OnPlayerCollidedWithBall returns true without passing.
      /// </summary>
      private AiPassInfo _aiPassInfo;
      
      [field: CoreInject]
      protected override GameRules GameRules { get; }
      
      #endregion
      
      /// <summary>
      /// Clears the AI plan on top of the base reset; it is called after each pass this class
      /// makes, so an old plan cannot fire a later swipe or pass.
      /// </summary>
      public override void Reset()
      {
         base.Reset();

         _aiPassInfo = null;
         _aiSwipeAttack = false;
      }
      /// <summary>
      /// Polls each physics step. Only when a swipe is armed and the accuracy crosshair is working
      /// does it compare the current scale with the planned BestSize, within BestSizeEpsilon (0.02
      /// to 0.05).
      /// </summary>
      private void FixedUpdate()
      {
         if (CrosshairController?.Accuracy != null && CrosshairController.Accuracy.Working && _aiSwipeAttack)
         {
            if (CrosshairController.Accuracy.IsCurrentScaleNearValueWithEpsilonDelta(_aiPassInfo.BestSize, _aiPassInfo.BestSizeEpsilon))
            {
               // Cleared before the call so the next physics step cannot fire a second swipe for
               // the same plan.
               _aiSwipeAttack = false;
               HandleSwipeAttack();
            }
         }
      }

      #region on ball trajectory changed

      /// <summary>
      /// Sets up the receive when the ball heads to contenderToReceiveBall. It replaces old
      /// crosshairs, starts an accuracy run whose length comes from PassValues and difficulty,
      /// moves the receiver to the landing point, and builds the AI plan.
      /// </summary>
      protected override void OnEventBallTrajectoryChangedPlayerSelected(TeamGamePlayController controller, TeamGamePlayTrajectoryChangedInfo info,
         ContenderScript contenderToReceiveBall, float timeToTarget, Vector3 positionReceiveBall)
      {
         // Refreshes that were only asked for keep the running crosshair and plan; going on would
         // destroy and restart them mid-flight.
         if (info.TrajectoryUpdateReason == BallTrajectoryInvokeReason.AskedForUpdate)
         {
            return;
         }

         base.OnEventBallTrajectoryChangedPlayerSelected(controller, info, contenderToReceiveBall, timeToTarget, positionReceiveBall);

         // Old crosshairs for this team side are destroyed before the new setter is created.
         controller.CrosshairsManager.DestroyAllCrosshairs(IsTeamUp);
         
         PositionReceiveBall = positionReceiveBall;
         
         CrosshairController = CrosshairController.CreateCrosshairSetter(false);
         SetCurrentTimeToHandleBall(timeToTarget);
         CrosshairAccuracyInitData initData = new CrosshairAccuracyInitData(PassValues.StartingScale, PassValues.EndingScale,
            PassValues.GetTimeFromMaxToMin(GameRules.DifficultyLevel), false, contenderToReceiveBall.Strength.IsMotivated);
         
         CrosshairController.Start(initData, null, true);
         
         // Kept so HandleSwipeAttack can look the receiver up again with GetPlayerWithId.
         ContenderIdForAction = contenderToReceiveBall.ContenderInfo.Id;
         
         MovePlayerToPosition(positionReceiveBall, contenderToReceiveBall);

         contenderToReceiveBall.ActionPassDown.PrepareForPassTopOnPosition(positionReceiveBall, timeToTarget);

         // Without TouchBallInfo no new plan is made here.
         if (info?.TouchBallInfo != null)
         {
            _aiPassInfo = DecidePassParams(controller, contenderToReceiveBall, info.TouchBallInfo, info.CurrentBallPosition, positionReceiveBall);
            // && binds tighter than ||, so the receiver sits out in two cases: a teammate touched
            // the ball with ShouldNotGoToBall set, or ForceShouldNotGoToBall is set, whatever the
            // team.
            if (info.TouchBallInfo.ShouldNotGoToBall && info.TouchBallInfo.ContenderTouched.TeamId == contenderToReceiveBall.TeamId
                || info.TouchBallInfo.ForceShouldNotGoToBall)
            {
               _aiPassInfo.ShouldNotReceivePass = true;
            }
         }

         MovePlayersToAttackingPositions(controller, contenderToReceiveBall);
      }
      #endregion
      
      #region player collided with ball

      /// <summary>
      /// Returns true without acting when there is no plan or the receiver was told to sit out. A
      /// swipe plan defers to the base handler using the PassInfo set in HandleSwipeAttack;
      /// otherwise the crosshair is stopped at contact and its accuracy drives the pass.
      /// </summary>
      public override bool OnPlayerCollidedWithBall(TeamGamePlayController vrpController, TeamGamePlayPlayerCollisionInfo collisionInfo)
      {
         if (_aiPassInfo == null || _aiPassInfo.ShouldNotReceivePass)
         {
            return true;
         }

         if (UsingSwipePass)
         {
            bool returnValue = base.OnPlayerCollidedWithBall(vrpController, collisionInfo);
            // Only a handled collision ends the turn; on false the plan is kept, so a later
            // contact can still play the swipe.
            if (returnValue)
            {
               OnPassMade(vrpController, collisionInfo.Contender);
               Reset();
            }
            return returnValue;
         }
         // Stopping first freezes the accuracy at the moment of contact, so the radius and
         // accuracy read next belong to that moment.
         CrosshairController.Stop();
         CrosshairDataInfo info = CrosshairController.GetCurrentDataInfo();
         // ValueRadius is passed as the radius argument; HandleSwipeAttack passes 0 here for the
         // planned target itself.
         Vector3 position = GetPassPosition(_aiPassInfo.PositionPass, info.Accuracy.ValueRadius);
         // UseUpStrike chooses a trick strike over a plain pass; both get the same target, the
         // time from GetPassTime and the radius.
         if (UseUpStrike)
         {
            collisionInfo.Contender.ActionStrikeUp.TrickToPosition(BallScript.Instance, position, GetPassTime(info.Accuracy.Accuracy), false,
               info.Accuracy.ValueRadius, PassValues);
         }
         else
         {
            collisionInfo.Contender.ActionPass.PassToPosition(BallScript.Instance, position, GetPassTime(info.Accuracy.Accuracy), false,
               info.Accuracy.ValueRadius, PassValues);
         }

         OnPassMade(vrpController, collisionInfo.Contender);
         Reset();

         return true;
      }
      #endregion

      #region Logic

      /// <summary>
      /// Builds a fresh plan. BestSize starts at PassValues.BestScale, time follows the crosshair
      /// scale, and SelectBestTypeAndPositionToPass fills PositionPass; that same call may also
      /// replace BestSize and arm the swipe.
      /// </summary>
      protected AiPassInfo DecidePassParams(TeamGamePlayController controller, ContenderScript contenderToExclude, 
         ContenderTouchedBallInfo info, Vector3 positionBall, Vector3 positionToRecieveBall)
      {
         AiPassInfo result = new AiPassInfo();
         result.BestSize = PassValues.BestScale;
         // A new tolerance in 0.02 to 0.05 for each plan; FixedUpdate uses it as the window around
         // BestSize.
         result.BestSizeEpsilon = Random.Range(0.02f, 0.05f);
         result.PassShouldNotBeReceiver = false;
         result.ShouldNotReceivePass = false;
         result.TimeIsControlledByScale = true;
         result.TimePass = 0.0f;
         result.PositionPass = SelectBestTypeAndPositionToPass(controller, contenderToExclude, positionBall, positionToRecieveBall, result);
         return result;
      }
      
      /// <summary>
      /// Plays the armed swipe. It computes the target, checks that it lies on the correct side and
      /// that a player can strike it, and stores PassInfo with UsingSwipePass so the next collision
      /// goes through the base handler. It then sets up the real and imitating attack.
      /// </summary>
      private void HandleSwipeAttack()
      {
         CrosshairDataInfo crosshairInfo = CrosshairController.GetCurrentDataInfo();
         // With no crosshair data the swipe is dropped, because the flag was already cleared by
         // FixedUpdate.
         if (crosshairInfo == null)
         {
            return;
         }
                  
         TeamGamePlayPassInfo info = new TeamGamePlayPassInfo();
         // Radius 0 asks for the planned position with no spread.
         info.PassPosition = GetPassPosition(_aiPassInfo.PositionPass, 0f);
      
         if (IsBallOnCorrectSideForTeam(info.PassPosition))
         {
            float ballTime = GetCurrentTimeToHandleBall();
            TeamGamePlayController controller = GetController();
            ContenderScript playerToStrike = FindPlayerForStrikeFromPosition(controller, _aiPassInfo.PositionPass, ballTime);
            if (playerToStrike != null)
            {
               // Copy forced to full accuracy; only its Accuracy of 1.0 reaches PassInfo, as
               // PercentRadius.
               CrosshairAccuracyInfo finalAccuracy = new CrosshairAccuracyInfo(crosshairInfo.Accuracy);
               finalAccuracy.Accuracy = 1.0f;
               finalAccuracy.Scale = PassValues.BestScale;
               
               info.PassTime = CalculateSwipePassTime(PositionReceiveBall, info.PassPosition, playerToStrike, crosshairInfo);
               info.PercentRadius = finalAccuracy.Accuracy;
               info.ShouldNotNextPlayerGoToBall = false;
      
               // Arrival at the strike point is the time left until the receiver handles the ball
               // plus the pass flight time, e.g. 0.8 + 0.6 = 1.4 seconds.
               float ballArivalTime = ballTime + info.PassTime;
               UsingSwipePass = true;
               PassInfo = info;

               // The striker and the receiver are passed in the list. Item1 is an optional
               // imitated pass position and Item2 its time; both go to SetSwipePlayerToAttack next
               // to the real strike.
               var imitator = FindPlayerAndStrikeImitating(controller, new List<ContenderScript>(){playerToStrike, GetPlayerWithId(ContenderIdForAction, controller)}, 
                  _aiPassInfo.PositionPass, ballArivalTime);
               Vector3? imitatedPassPosition = imitator.Item1;
               float imitatingTime = imitator.Item2;
               
               InvokeSwipeEvent();

               SetSwipePlayerToAttack(
                  controller, 
                  info.PassPosition, 
                  ballArivalTime, 
                  ContenderTouchedBallInfo.CalculatePercentOfPassStrength(info.PassTime, PassValues, GameRules.DifficultyLevel), 
                  playerToStrike, 
                  imitatedPassPosition, 
                  null, 
                  imitatingTime);
            }
         }
      }
      /// <summary>
      /// Picks the crosshair scale at which FixedUpdate fires the swipe by interpolating from
      /// StartingScale to EndingScale at the fraction (time left - 0.4) / GetTimeFromMaxToMin.
      /// Example: 1.4 s left and a 2 s run give 1.0 / 2 = 0.5, so scales 1.0 to 0.2 give 0.6. If
      /// more than a whole run remains BestScale is used, and a negative remainder counts as 0,
      /// giving StartingScale.
      /// </summary>
      private float GetBestSizeToHandleSwipeAttack()
      {
         float currentTime = GetCurrentTimeToHandleBall();
         currentTime -= 0.4f;
         
         float maxTime = PassValues.GetTimeFromMaxToMin(GameRules.DifficultyLevel);
         if (currentTime > maxTime)
         {
            return PassValues.BestScale;
         }

         currentTime = Mathf.Max(currentTime, 0.0f);
         // Guards the division below when the run length is zero.
         if (Mathf.Approximately(maxTime, 0.0f))
         {
            maxTime = 1.0f;
         }
         currentTime /= maxTime;
         
         float begin = Mathf.Max(PassValues.StartingScale, PassValues.EndingScale);
         float end = Mathf.Min(PassValues.StartingScale, PassValues.EndingScale);
         // Clamping between the smaller and larger of the two scales keeps the result in range
         // whichever way the scale runs.
         return Mathf.Clamp((PassValues.EndingScale - PassValues.StartingScale) * currentTime + PassValues.StartingScale, end, begin);
      }


      /// <summary>
      /// Swipe weight comes from what the second-strike chance leaves: 100 minus that chance in
      /// percent, minus the difficulty base, minus 10 per unit of |z|, as a fraction floored at 0.
      /// Example: second strike 0.2 on NORMAL at z = 1.5 gives (80 - 30 - 15) / 100 = 0.35.
      /// </summary>
      private float CalculateSwipeChances(ContenderScript contender, float baseChange)
      {
         float left = 100.0f - baseChange * 100.0f;
         float baseSwipe = GetSwipeChanceBase();            
         float currentPositionZ = Mathf.Abs(contender.transform.position.z);

         return Mathf.Max((left - baseSwipe - currentPositionZ * 10.0f) / 100.0f, 0);
      }

      /// <summary>
      /// The subtracted base shrinks as difficulty rises: 50 on EASY, 30 on NORMAL, 10 for any
      /// other level.
      /// </summary>
      private float GetSwipeChanceBase()
      {
         switch (GameRules.DifficultyLevel)
         {
            case DifficultyLevel.EASY:
               return 50.0f;               
            case DifficultyLevel.NORMAL:
               return 30.0f;               
            default:
               return 10.0f;               
         }
      }
      
      /// <summary>
      /// Falls by 0.2 per unit of |z| from 0.4 at z = 0: z = 1 gives 0.2, and from |z| = 2 on it is
      /// zero or negative, which the caller clamps to 0.
      /// </summary>
      private float CalculateSecondStrikeChances(ContenderScript contender)
      {
         float zPosition = Mathf.Abs(contender.transform.position.z);
         float base2StrikeChance = (40.0f - zPosition * 20.0f) / 100.0f;
            
         return base2StrikeChance;
      }

      /// <summary>
      /// Rolls the action for this pass and returns its target. The weights are second-ball strike,
      /// swipe and ordinary pass; Chance returns an index and DebugAction may replace it. 0 aims
      /// near the net, 1 arms a swipe to a chosen teammate, and 2 passes to that teammate. The
      /// values 3 to 5 set by DebugAction give x 0 with z ±4.5, the spot of the player with the
      /// greatest z, or a swipe target moved 4 units.
      /// </summary>
      private Vector3 SelectBestTypeAndPositionToPass(TeamGamePlayController controller, ContenderScript excludedContender, 
         Vector3 positionBall, Vector3 positionToReceiveBall, AiPassInfo passInfo)
      {
         bool canStrikeSecond = CanStrikeFromSecondBall(controller, true);
         float base2StrikeChance = canStrikeSecond ? Mathf.Clamp01(CalculateSecondStrikeChances(excludedContender)) : 0.0f;
            
         float swipePassChance = IsSwipePossible(excludedContender, positionToReceiveBall) ? CalculateSwipeChances(excludedContender, base2StrikeChance) : 0.0f;  
         float hardPassChance = 1.0f;
         // The ordinary pass has a fixed weight of 1 only when a second strike is not allowed and
         // the swipe weight is nonzero; otherwise its weight is random in 0 to 1.
         if (canStrikeSecond || Mathf.Approximately(swipePassChance, 0.0f))
         {
            hardPassChance = Random.Range(0.0f, 1.0f);
         }

         float[] chances =
         {
            base2StrikeChance,
            swipePassChance,
            hardPassChance
         };

         float time;
         int actionNumber = Chance(chances, out time);
         switch (DebugAction)
         {
            case AiDebugPassReceive.STRIKE:
               actionNumber = 0;
               break;
            case AiDebugPassReceive.PASS_TO_ENEMY:
               actionNumber = 3;
               break;
            case AiDebugPassReceive.SWIPE_STRIKE:
               actionNumber = 1;
               break;
            case AiDebugPassReceive.PASS_TO_BROKEN_STRIKE:
               actionNumber = 4;
               break;
            case AiDebugPassReceive.SWIPE_STRIKE_BROKEN:
               actionNumber = 5;
               break;
         }
         
         if (actionNumber == 0)
         {
            // The target is a point near the net, and StrikeFromSecondBallIfCan is requested right
            // after it is chosen.
            Vector3 result = TeamGamePlayStrikeAI.FindEndingPositionNearNet(controller);
            //2 attack from second ball
            StrikeFromSecondBallIfCan(controller, false);
            return result;
         }

         if (actionNumber == 1)
         {
            _aiSwipeAttack = true;
            // BestSize is replaced so FixedUpdate fires at the scale computed from the ball's
            // timing instead of BestScale.
            passInfo.BestSize = GetBestSizeToHandleSwipeAttack();
            return SelectBestPositionToPass(controller, excludedContender, positionBall);
         } 
         
         if (actionNumber == 2)
         {
            return SelectBestPositionToPass(controller, excludedContender, positionBall);
         } 

         if (actionNumber == 3)
         {
            // The z sign is opposite to the side SelectBestPositionToPass clamps this team's
            // targets to.
            return new Vector3(0.0f, 0.0f, IsTeamUp ? -4.5f : 4.5f);
         }

         if (actionNumber == 4)
         {
            // Sorting a copy leaves PlayingContender in its order; descending z puts the contender
            // with the greatest z first once the receiver is filtered out.
            List<ContenderScript> contenders = new List<ContenderScript>(controller.PlayingContender);
            contenders.Sort((x,y) => y.transform.position.z.CompareTo(x.transform.position.z));

            List<ContenderScript> backLine = contenders.FindAll(vrlPlayer => vrlPlayer != excludedContender);
            return backLine[0].transform.position;
         }

         if (actionNumber == 5)
         {
            _aiSwipeAttack = true;
            passInfo.BestSize = GetBestSizeToHandleSwipeAttack();
            Vector3 result = SelectBestPositionToPass(controller, excludedContender, positionBall);
            // Same as action 1, but the target is moved 4 units forward for this team.
            return MoveVectorInDirectionForTeam(result, Vector3.forward, 4.0f);
         }
         
         return SelectBestPositionToPass(controller, excludedContender, positionBall);
      }
      /// <summary>
      /// Turns a chosen teammate's spot into a pass target. It starts from DecidePlayPlayer's
      /// position and moves it by 2.4 minus a random extra. It then keeps the point at least 0.6
      /// from the plane z = 0 on this team's side and may shift it sideways.
      /// </summary>
      private Vector3 SelectBestPositionToPass(TeamGamePlayController controller, ContenderScript excludedContender, Vector3 ballPosition)
      {
         Vector3 result = DecidePlayPlayer(controller, excludedContender, ballPosition).transform.position;
         float distanceToNet = GetDistanceToNet(ballPosition);
         const float maxDist = 3.2f;
         const float minDist = 0.0f;
         // The chance of adding the random extra rises 10 percent per unit of the ball's distance
         // from z = 0 beyond 3: distance 5 gives 0.2, 3 or less gives 0, and 13 or more gives 1.
         float base2ChanceToBrakePass = -30.0f + distanceToNet * 10.0f;
         
         base2ChanceToBrakePass /= 100.0f;
         base2ChanceToBrakePass = Mathf.Clamp01(base2ChanceToBrakePass);
         float val = Random.Range(0.0f, 1.0f);
         float extraDist = 0.0f;
         float extraSide = 0.0f;
         if (val <= base2ChanceToBrakePass)
         {
            // Float Random.Range includes both ends, so the extra distance lies in 1 to 4 and the
            // side shift in -2 to 2.
            extraDist = Random.Range(minDist + 1.0f, maxDist + 0.8f);
            extraSide = Random.Range(-2.0f, 2.0f);
         }

         if (IsTeamUp)
         {
            // With no extra the point moves by 2.4; an extra above 2.4 makes the amount negative
            // and moves it the other way, e.g. an extra of 3 gives -0.6.
            result = result.MoveVectorInDirection(Vector3.back, maxDist - 0.8f - extraDist);
            // Team-up targets keep z at 0.6 or more; the other branch keeps z at -0.6 or less.
            result.z = Mathf.Max(minDist + 0.6f, result.z);
         }
         else
         {
            result = result.MoveVectorInDirection(Vector3.forward, maxDist - 0.8f - extraDist);
            result.z = Mathf.Min(minDist - 0.6f, result.z);
         }
         
         result.x += extraSide;
         
         //for debug
         switch(DebugAction)
         {
            // Debug mode: moves the target to x = -5 when it was on the negative side, otherwise
            // to x = 5.
            case AiDebugPassReceive.PASS_OUTSIDE_ANTENA:
               if (result.x < 0.0f)
               {
                  result.x = -5.0f;
               }
               else
               {
                  result.x = 5.0f;
               }
               break;
         }

         return result;
      }
      /// <summary>
      /// Chooses the receiving teammate with weighted rolls that depend on where the ball is: near
      /// the net (|z| under 3.2) and within 2 of a side edge, near the net elsewhere, or farther
      /// back. Each case falls back to a random pick from RandomAttackPlayerNotExcluded.
      /// </summary>
      private ContenderScript DecidePlayPlayer(TeamGamePlayController controller, ContenderScript excludedContender, Vector3 ballPosition)
      {
         float distanceToNet = GetDistanceToNet(ballPosition);
//           When ball is near net
         if (distanceToNet < 3.2f)
         {
            float left = GetDistanceToArenaEdge(ballPosition, -4.5f);
            float right = GetDistanceToArenaEdge(ballPosition, 4.5f);
            // Near a side edge the weights are 0.45 for the player nearest the opposite edge, 0.30
            // for the middle player and 0.15 for the one nearest the same edge. Otherwise, or when
            // no middle player qualifies, the pick is random. Example: a ball at x = -3.8 gives
            // left 0.7, so action 0 takes the player nearest x = 4.5.
            if (left < 2.0f || right < 2.0f)
            {
               float chanceCloserPlayer = 0.45f;
               float chanceMiddlePlayer = 0.30f;
               float chanceRandomPlayer = 0.15f;
               float[] chances =
               {
                  chanceCloserPlayer,
                  chanceMiddlePlayer,
                  chanceRandomPlayer,
                  1.0f
               };
               float time;
               int action = Chance(chances, out time);
               if (action == 0)
               {
                  if (left < 2.0f)
                  {
                     return FindPlayerClosestToPosition(new Vector3(4.5f, 0.0f, 0.0f), excludedContender, controller);
                  }
                  return FindPlayerClosestToPosition(new Vector3(-4.5f, 0.0f, 0.0f), excludedContender, controller);
               }
               else if (action == 1)
               {
                  ContenderScript result = FindBestMiddlePlayer(excludedContender, controller);
                  if (result != null)
                  {
                     return result;
                  }
               }
               else if (action == 2)
               {
                  if (left < 2.0f)
                  {
                     return FindPlayerClosestToPosition(new Vector3(-4.5f, 0.0f, 0.0f), excludedContender, controller);
                  }
                  return FindPlayerClosestToPosition(new Vector3(4.5f, 0.0f, 0.0f), excludedContender, controller);
               }
               return RandomAttackPlayerNotExcluded(controller.PlayingContender, excludedContender, controller);
            }
            
            // Near the net but away from the edges, the weights are 0.35 for PlayingContender[0]
            // unless it is the excluded one, 0.25 for the middle player, and 0.30 for a random
            // pick between PlayingContender[3] and [5].
            float chancePositionOne = 0.35f;
            float chancePositionTwo = 0.25f;
            float chanceRandom = 0.30f;
            float[] chances1 =
            {
               chancePositionOne,
               chancePositionTwo,
               chanceRandom,
               1.0f
            };
            float time1 = 0;
            int action1 = Chance(chances1, out time1);
            if (action1 == 0 && controller.PlayingContender[0] != excludedContender)
            {
               return controller.PlayingContender[0];
            }
            else if (action1 == 1)
            {
               ContenderScript result = FindBestMiddlePlayer(excludedContender, controller);
               if (result != null)
               {
                  return result;
               }
            }
            else if (action1 == 2)
            {
               ContenderScript[] contenders = new ContenderScript[]
               {
                  controller.PlayingContender[3], controller.PlayingContender[5]
               };
               return RandomAttackPlayerNotExcluded(contenders, excludedContender, controller);
            }
            return RandomAttackPlayerNotExcluded(controller.PlayingContender, excludedContender, controller);
         }
         
         // Farther from the net, the weights are 0.40 for a random one of the players nearest each
         // side edge, 0.40 for a random second-line attacker, and 0.10 for the player nearest the
         // centre.
         float chanceServerOne = 0.40f;
         float chanceServerTwo = 0.40f;
         float chanceRandom1 = 0.10f;
         float[] chances3 =
         {
            chanceServerOne,
            chanceServerTwo,
            chanceRandom1,
            1.0f
         };         
         float time3;
         int action3 = Chance(chances3, out time3);
         if(action3 == 0)
         {
            ContenderScript vrlPlayer1 = FindPlayerClosestToPosition(new Vector3(-4.5f, 0.0f, 0.0f), excludedContender, controller);
            ContenderScript vrlPlayer2 = FindPlayerClosestToPosition(new Vector3(4.5f, 0.0f, 0.0f), excludedContender, controller);
            return RandomAttackPlayerNotExcluded(new []{vrlPlayer1, vrlPlayer2}, excludedContender, controller);         
         }
         else if(action3 == 1)
         {
            return RandomAttackPlayerNotExcluded(controller.PlayingContender, excludedContender, controller, true);         
         }
         else if(action3 == 2)
         {
            return FindPlayerClosestToPosition(Vector3.zero, excludedContender, controller);   
         }
         else
         {
            return RandomAttackPlayerNotExcluded(controller.PlayingContender, excludedContender, controller);         
         }
      }
      /// <summary>
      /// Takes the middle-position player, using the one nearest z = 0 when there are two. It
      /// returns null when there is none or it is the excluded contender, so callers fall through
      /// to a random pick.
      /// </summary>
      private ContenderScript FindBestMiddlePlayer(ContenderScript excludedContender, TeamGamePlayController controller)
      {
         ContenderScript contender = null;
         List<ContenderScript> middlePosition = controller.CurrentPositionSet.GetPlayersWithPosition(ContenderPositionName.MIDDLE); 
         if (controller.CurrentPositionSet.HasTwoMiddlePlayers())
         {
            contender = GetPlayerCloserToNet(middlePosition);
         }
         else if (middlePosition != null && middlePosition.Count > 0)
         {
            contender = middlePosition[0];
         }
         if (contender != excludedContender && contender != null)
         {
            return contender;
         }
         return null;
      }

      /// <summary>
      /// Smallest |z| wins; ties keep the earlier entry, and an empty list gives null.
      /// </summary>
      private ContenderScript GetPlayerCloserToNet(List<ContenderScript> contenders)
      {
         float minDistance = float.MaxValue;
         ContenderScript result = null;
         foreach (ContenderScript vrpPlayer in contenders)
         {
            float distance = Mathf.Abs(vrpPlayer.transform.position.z);
            if (distance < minDistance)
            {
               result = vrpPlayer;
               minDistance = distance;
            }
         }
         return result;
      }
      /// <summary>
      /// Passes the excluded player and onlySecondLine to GetPlayersForAttack and returns a random
      /// element of the list it gives back.
      /// </summary>
      private ContenderScript RandomAttackPlayerNotExcluded(ContenderScript[] contenders, 
         ContenderScript excludedPlayer, TeamGamePlayController controller, bool onlySecondLine = false)
      {
         List<ContenderScript> availableToAttack = controller.CurrentPositionSet.GetPlayersForAttack(contenders, excludedPlayer, onlySecondLine);
         return availableToAttack.GetRandomElement();
      }
      /// <summary>
      /// Finds the nearest by straight-line distance among the PlayingContender entries that
      /// GetPlayersForAttack returns. Null entries are skipped, and null is returned when nothing
      /// is left.
      /// </summary>
      private ContenderScript FindPlayerClosestToPosition(Vector3 position, ContenderScript excludedPlayer, TeamGamePlayController controller)
      {
         float closesDistance = float.MaxValue;
         ContenderScript result = null;
         List<ContenderScript> availableToAttack = controller.CurrentPositionSet.GetPlayersForAttack(controller.PlayingContender, excludedPlayer, false);
         foreach (ContenderScript vrpPlayer in availableToAttack)
         {
            if (vrpPlayer == null)
            {
               continue;
            }
            
            float distance = Vector3.Distance(vrpPlayer.transform.position, position);
            if (distance < closesDistance)
            {
               closesDistance = distance;
               result = vrpPlayer;
            }
         }
         return result;
      }
      /// <summary>
      /// Distance to the same point with z = 0, which equals |z|; callers treat the plane z = 0 as
      /// the net.
      /// </summary>
      private float GetDistanceToNet(Vector3 contenderPosition)
      {
         return Mathf.Abs(Vector3.Distance(contenderPosition, new Vector3(contenderPosition.x, contenderPosition.y, 0.0f)));
      }
      /// <summary>
      /// Equals |x - xEdge|; callers use -4.5 and 4.5 as the side edges.
      /// </summary>
      private float GetDistanceToArenaEdge(Vector3 contenderPosition, float xEdge)
      {
         return Mathf.Abs(Vector3.Distance(contenderPosition, new Vector3(xEdge, contenderPosition.y, contenderPosition.z)));
      }
      
      #endregion
   }
}
