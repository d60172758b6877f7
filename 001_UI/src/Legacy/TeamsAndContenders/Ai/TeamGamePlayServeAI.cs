/*
 * Runs an AI serve. OnStartServing plans it with DecidePassParams and starts an accuracy
 * crosshair. FixedUpdate counts physics time and, once at least one full scale run has passed,
 * calls OnCrosshairAccuracySet when the scale nears the planned size or four runs have passed.
 * That method aims from the crosshair's accuracy, takes the flight time from the plan through the
 * GetPassTime override, and calls Reset, which clears the plan. DebugAction can suppress serving
 * or force the target and time.
 */
using Autofac;
using Core.Attributes;
using Core.Collections;
using Rules;
using Legacy.TeamsAndContenders.Types;
using TeamsAndContenders.Single;
using UnityEngine;

#region usings

using System.Collections.Generic;
using ArenaZones;

#endregion

namespace Legacy.TeamsAndContenders.Ai
{
   public class TeamGamePlayServeAI : TeamGamePlayServe
   {
      public AiDebugServe DebugAction;

      private AiPassInfo _aiPassInfo;
      /// <summary>
      /// Physics seconds since the crosshair started; zeroed at the start of a serve and in Reset.
      /// </summary>
      private float _overallTime;
      
      [field: CoreInject]
      protected override GameRules GameRules { get; }
      
      protected override void OnStartServing(TeamGamePlayController controller, ContenderScript servingContender)
      {
         if (DebugAction == AiDebugServe.NEVER_SERVE)
         {
            return;   
         }
         
         _aiPassInfo = DecidePassParams(controller);

         CrosshairController = CrosshairController.CreateCrosshairServe(true);
         CrosshairController.Start(CreateAccuracyInit(false), null, false);
         
         _overallTime = 0.0f;
      }
      
      
      private void FixedUpdate()
      {
         if (DebugAction == AiDebugServe.NEVER_SERVE)
         {
            return;   
         }
         
         if (CrosshairController != null)
         {
            if (CrosshairController.Accuracy != null && CrosshairController.Accuracy.Working)
            {
               _overallTime += Time.fixedDeltaTime;
               if (_overallTime > PassValues.GetTimeFromMaxToMin(GameRules.DifficultyLevel))
               {
                  // Fires when the scale is within BestSizeEpsilon of BestSize, or at the latest
                  // after four runs. Example: a 1.5 s run allows serving from 1.5 s and forces it
                  // after 6 s.
                  if (CrosshairController.Accuracy.IsCurrentScaleNearValueWithEpsilonDelta(_aiPassInfo.BestSize, _aiPassInfo.BestSizeEpsilon) ||
                      _overallTime > 4.0f * PassValues.GetTimeFromMaxToMin(GameRules.DifficultyLevel))
                  {
                     OnCrosshairAccuracySet();
                  }
               }
            }
         }
      }
      
      private void OnCrosshairAccuracySet()
      {
         // Does nothing once the serve is no longer working, so a late call cannot serve twice.
         if (!Working)
         {
            return;
         }
         
         CrosshairController.Stop();
         CrosshairDataInfo info = CrosshairController.GetCurrentDataInfo();
         Vector3 position = GetPassPosition(_aiPassInfo.PositionPass, info.Accuracy.ValueRadius);
         float time = GetPassTime(info.Accuracy.Accuracy);
         
         OnPlayerServed(ServingContender, position, info.Accuracy.Accuracy, time, false, true);
         Reset();
      }

      /// <summary>
      /// DecidePassParams sets TimeIsControlledByScale to false, so the AI serve uses the rolled
      /// TimePass instead of the accuracy-based base time.
      /// </summary>
      public override float GetPassTime(float vrpAccuracyPercent)
      {
         if(_aiPassInfo.TimeIsControlledByScale)
         {
            return base.GetPassTime(vrpAccuracyPercent);
         }

         return _aiPassInfo.TimePass;
      }

      #region Logic

      protected AiPassInfo DecidePassParams(TeamGamePlayController controller)
      {
         AiPassInfo result = new AiPassInfo();
         result.BestSize = PassValues.BestScale;
         // A new tolerance in 0.15 to 0.25 for each serve; FixedUpdate uses it as the window
         // around BestSize.
         result.BestSizeEpsilon = Random.Range(0.15f, 0.25f);
         result.PassShouldNotBeReceiver = false;
         result.PositionPass = FindEndingPosition(controller);
         result.ShouldNotReceivePass = false;
         result.TimeIsControlledByScale = false;
         result.TimePass = 2.0f;

         // Random.value can return 1.0, so val runs from 0 to 100; the clamp keeps it in that
         // range.
         int val = (int)(Random.value * 100);
         val = Mathf.Clamp(val, 0, 100);
         
         // Maps val to a time per difficulty. EASY gives 0.5 to 2.5. NORMAL gives 0.2 to 0.4 up to
         // 10, 0.41 to 1.2 up to 90, then 1.28 to 2.0. HARD gives 0.2 to 0.7 up to 85, then 0.812
         // to 2.03. Other levels keep 2.0. The level here comes from controller.RulesInfo, while
         // the clamp below uses GameRules.
         switch (controller.RulesInfo.DifficultyLevel)
         {
            case DifficultyLevel.EASY:
               result.TimePass = 0.02f * val + 0.5f;
               break;
            case DifficultyLevel.NORMAL:
               if (val <= 10)
               {
                  result.TimePass = 0.02f * val + 0.2f;
               }
               else if(val <= 90)
               {
                  result.TimePass = 0.010f * val + 0.3f;
               }
               else if(val <= 100)
               {
                  result.TimePass = 0.08f * val - 6.0f;
               }

               break;
            case DifficultyLevel.HARD:
               if (val <= 85)
               {
                  result.TimePass = 0.005882353f * val + 0.2f;
               }
               else
               {
                  result.TimePass = 0.087f * val - 6.67f;
               }
               break;
         }

         // 0.2 is added to every band before clamping to the difficulty's shortest and longest
         // values; e.g. NORMAL with val 50 gives 0.8 + 0.2 = 1.0 before the clamp.
         result.TimePass += 0.2f;
         result.TimePass = Mathf.Clamp(result.TimePass, PassValues.GetShortestTimeValue(GameRules.DifficultyLevel), PassValues.LongestTimeValue(GameRules.DifficultyLevel));

         // Debug modes pin the time to the clamp's bounds.
         switch (DebugAction)
         {
            case AiDebugServe.WEAK_SERV:
               result.TimePass = PassValues.LongestTimeValue(GameRules.DifficultyLevel);
               break;
            case AiDebugServe.POWERFULL_STRIKE:
               result.TimePass = PassValues.GetShortestTimeValue(GameRules.DifficultyLevel);
               break;
         }
         
         return result;
      }

      /// <summary>
      /// Serve target: fixed or random points for the debug modes, otherwise a free zone taken from
      /// the opponent's zone at distance 5.
      /// </summary>
      private Vector3 FindEndingPosition(TeamGamePlayController controller)
      {
         switch (DebugAction)
         {
            case AiDebugServe.OUTSIDE_ANTENA:
               return new Vector3(IsTeamUp? -6: 6, 0.0f, IsTeamUp ? -9 : 9);
            case AiDebugServe.OUTSIDE_ARENA:
               return new Vector3(Random.Range(-4.5f, 4.5f), 0.0f, Random.Range(IsTeamUp? -12.0f: 9.5f, IsTeamUp ? -9.5f : 12.0f));
         }
         int count = -1;
         List<SmallZone> zonesFreeForServe = ZonesMath.FindFreeZonesAtDistance(controller.OpponentTeam.Zone, 5.0f, out count);
         // Integer Random.Range excludes its upper bound. A positive count picks among the first
         // count zones, a count of 0 takes the first zone, and a negative count picks an index
         // from 0 to Count - 2.
         if (count >= 0)
         {
            if (count == 0)
            {
               return zonesFreeForServe[count].Position;               
            }
            return zonesFreeForServe[Random.Range(0, count)].Position;
         }
         return zonesFreeForServe[Random.Range(0, zonesFreeForServe.Count - 1)].Position;
      }

      public override void Reset()
      {
         base.Reset();

         _aiPassInfo = null;
         _overallTime = 0.0f;
      }
      #endregion
   }
}
