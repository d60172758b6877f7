/*
 * Chooses which player of one team goes for the ball. FindPlayerToReceiveBall samples points of
 * the predicted ball path on this team's half: one late airborne point for a strike, distance
 * rings around the target otherwise. It attaches a result to each point for every player who can
 * reach its height, picks one player per point, keeps the points whose player arrives in time
 * ordered by priority, and makes the final pick by arrival time. If no point survives, it falls
 * back to the player who reaches the target soonest. Pr_IsTeamUp, set in the constructor, decides
 * which half of the court (positive or negative z) is the team's and which way counts as in front.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TeamSelectReceivingPlayer
{
	public TeamSelectReceivingPlayer (bool vrpIsTeamUp)
	{
		Pr_IsTeamUp = vrpIsTeamUp;
	}
	private bool Pr_IsTeamUp{ get ; set; }


	/// <summary>
	/// Returns the player nearest to the ball's floor point and writes that distance to
	/// vrpDistance; with no non-null players it returns null and float.MaxValue. The target's y is
	/// zeroed but the player's is not, so the player's height above zero counts in the distance.
	/// </summary>
	public PlayerScript FindClosestPlayerToTarget(Vector3 vrpBallPos,out float vrpDistance,List<PlayerScript> vrpCurrentlyPlayingPlayers)
	{
		float fBestDistance = float.MaxValue;
		PlayerScript bestPlayerScript = null;
		Vector3 targetPosition = vrpBallPos;
		targetPosition.y = 0;
		for(int iCounter =0; iCounter < vrpCurrentlyPlayingPlayers.Count; iCounter++)
		{
			PlayerScript currentPlayer = vrpCurrentlyPlayingPlayers[iCounter];
			if(currentPlayer == null)
			{
				continue;
			}
			
			float fCurrentDistance = Mathf.Abs(Vector3.Distance(targetPosition,currentPlayer.transform.position));
			if(fCurrentDistance < fBestDistance)
			{				
				bestPlayerScript = currentPlayer;
				fBestDistance = fCurrentDistance;
			}
		}
		
		
		vrpDistance = fBestDistance;
		return bestPlayerScript;
	}
	public ReceivingPlayerResult FindPlayerToReceiveBall(List<PlayerScript> vrpCurrentlyPlayingPlayers,Vector3 vrpCurrentBallPosition,List<BallTrajectoryInfo> vrpTrajectories,Vector3 vrpTargetBallPos, TeamPositionBase vrpCurrentPositionSet,float vrpTargetBallTime,En_PlayStageType vrpStage,float vrpHeightRange =0)
	{
		List<TrajectoryDistanceInfo> distanceList = null;
		// A strike looks for one airborne point only; every other stage samples rings of distance
		// around the target.
		if(vrpStage == En_PlayStageType.Strike)
		{
			 distanceList = FindStrikePosition(vrpTargetBallPos,vrpTrajectories);
		
		}else
		{
			distanceList = FindDistances(vrpTargetBallPos,vrpTargetBallTime,vrpTrajectories,vrpCurrentBallPosition);


		}

		// Order matters: players must be attached before a best one is chosen, and
		// FillBestPlayerInInfo must run before the filter because it marks empty points invalid
		// and sets Pr_BestPlayerToGet, which the filter and the loop below dereference.
		FillDistancesWithPlayersInfo(vrpCurrentlyPlayingPlayers,vrpHeightRange,distanceList,vrpStage,vrpCurrentPositionSet);
		FillBestPlayerInInfo(vrpStage,distanceList);
		List<TrajectoryDistanceInfo> allPlayersWhoCanGetToBall =  FindBestPrioritiesPlayerWhoCanGetToBall(distanceList);
        TrajectoryDistanceInfo infoWithBestPlayer = null;
		// The list arrives sorted BEST, MEDIUM, LOW, then others, so the first entry seeds the
		// choice and a later one replaces it only by a strictly shorter travel time or a
		// spare-time margin the held one lacks.
		foreach(TrajectoryDistanceInfo iCurrentInfo in allPlayersWhoCanGetToBall)
	    {
            if (infoWithBestPlayer == null)
            {
                infoWithBestPlayer = iCurrentInfo;
                continue;
            }
		    //players can get to ball and have same time to get to ball, choose by priority
			if(infoWithBestPlayer.Pr_BestPlayerToGet.Pr_HasSmallTimeToTarget == iCurrentInfo.Pr_BestPlayerToGet.Pr_HasSmallTimeToTarget || vrpStage == En_PlayStageType.Pass)
			{
				// Example: with equal small-time flags, a held 1.4 s is replaced by a current 1.1
				// s; in the Pass stage this time comparison applies even when the flags differ.
				if(infoWithBestPlayer.Pr_BestPlayerToGet.Pr_TimeToGo > iCurrentInfo.Pr_BestPlayerToGet.Pr_TimeToGo )
				{
					infoWithBestPlayer = iCurrentInfo;
				}
			}else //different times to ball the fastest always wins
			{
				// With differing flags outside Pass, the current point wins only if its player has
				// the 0.7 s margin, which means the held one lacked it.
				if(iCurrentInfo.Pr_BestPlayerToGet.Pr_HasSmallTimeToTarget)
				{
					infoWithBestPlayer = iCurrentInfo;
				}
			}
		}

		
		if(infoWithBestPlayer != null)
		{
			return infoWithBestPlayer.Pr_BestPlayerToGet;
		}
		// Reached when no point has a player arriving in time, including when the samplers
		// produced no point at all.
		return FindClosestPlayerToTarget(vrpCurrentlyPlayingPlayers,vrpTargetBallPos,vrpTargetBallTime,vrpStage,vrpCurrentPositionSet);
	}
	
	/// <summary>
	/// Builds a result for every non-null player against the target's floor point, sorts the
	/// results by travel time and returns the fastest, or null when there is none.
	/// Pr_HasSmallTimeToTarget keeps its default here, and Pr_HasTimeToGetToTarget needs travel
	/// strictly shorter than vrpTimeToTarget.
	/// </summary>
	public ReceivingPlayerResult FindClosestPlayerToTarget(List<PlayerScript> vrpCurrentlyPlayingPlayers,Vector3 vrpTargetBallPosition,float vrpTimeToTarget,En_PlayStageType vrpStage,TeamPositionBase vrpCurrentPositionSet)
	{
		List<ReceivingPlayerResult> playersInfo = new List<ReceivingPlayerResult>(10);
		Vector3 targetPosition = vrpTargetBallPosition;
		//always receiving player position should be 0 in terms of height and airspace
		targetPosition.y = 0;
		for(int iCounter =0; iCounter < vrpCurrentlyPlayingPlayers.Count; iCounter++)
		{
			PlayerScript currentPlayer = vrpCurrentlyPlayingPlayers[iCounter];
			if(currentPlayer == null)
			{
				continue;
			}
			ReceivingPlayerResult result = new ReceivingPlayerResult();
			float fDistance = Mathf.Abs(Vector3.Distance(targetPosition,currentPlayer.transform.position));
			float timeToGetToPosition =currentPlayer.Pr_Movement.GetTimePlayerNeedToGetToPosition(targetPosition,En_PlayerMovementType.NORMAL);
			result.Pr_Distance = fDistance;
			result.Pr_Player = currentPlayer;
			result.Pr_TimeToGo =timeToGetToPosition;
			result.Pr_AngleToPosition = AngleBetweenPlayerAndPosition(currentPlayer,targetPosition);
			result.Pr_HasTimeToGetToTarget = vrpTimeToTarget -result.Pr_TimeToGo > 0;
			result.Pr_Position = targetPosition;
			result.Pr_Priority = vrpCurrentPositionSet.GetPriorityForPlayer(currentPlayer, vrpStage);
			result.Pr_TargetInFrontOfPlayer =IsTargetInFrontOfPlayer(currentPlayer,targetPosition);
			result.Pr_TimeBallToTarget = vrpTimeToTarget;
			playersInfo.Add(result);
		}
		
		playersInfo.Sort(delegate(ReceivingPlayerResult x, ReceivingPlayerResult y) {
			return x.Pr_TimeToGo.CompareTo(y.Pr_TimeToGo);
		});
		if(playersInfo.Count == 0)
		{
			return null;
		}

		return playersInfo[0];
	}
	private List<TrajectoryDistanceInfo> FindBestPrioritiesPlayerWhoCanGetToBall(List<TrajectoryDistanceInfo> vrlInfoList)
	{
		// Points whose player list was empty were marked invalid by FillBestPlayerInInfo and are
		// dropped here, so every remaining entry has a Pr_BestPlayerToGet.
		List<TrajectoryDistanceInfo> listInfo = GetValidTrajectories(vrlInfoList);
		
		List<TrajectoryDistanceInfo> playersHaveTimeToGetToTarget  = new List<TrajectoryDistanceInfo>(40);
		foreach(TrajectoryDistanceInfo iCurrentInfo in listInfo)
		{
			if(iCurrentInfo.Pr_BestPlayerToGet.Pr_HasTimeToGetToTarget)
			{
				playersHaveTimeToGetToTarget.Add( iCurrentInfo);
			}
		}
		// Orders by priority: BEST first, then MEDIUM, then LOW, then any other value; equal
		// priorities compare as 0, and List.Sort is not stable, so equal-priority points may
		// change their relative order.
		playersHaveTimeToGetToTarget.Sort(delegate(TrajectoryDistanceInfo p1, TrajectoryDistanceInfo p2) 
		                {
			En_PlayerReceivePriority priority1 = p1.Pr_BestPlayerToGet.Pr_Priority;
				                En_PlayerReceivePriority priority2 = p2.Pr_BestPlayerToGet.Pr_Priority;
				                
				                if(priority1 == priority2)
				                {
				                	return 0;
				                }
				                
				                if(priority1 == En_PlayerReceivePriority.BEST)
				                {
				                	return -1;
				                }
				                if(priority2 == En_PlayerReceivePriority.BEST)
				                {
				                	return +1;
				                }
				                
				                
				                if(priority1 == En_PlayerReceivePriority.MEDIUM)
				                {
				                	return -1;
				                }
				                if(priority2 == En_PlayerReceivePriority.MEDIUM)
				                {
				                	return +1;
				                }
				                
				                if(priority1 == En_PlayerReceivePriority.LOW)
				                {
				                	return -1;
				                }
				                return 1;
		                 });
		
		return playersHaveTimeToGetToTarget;
	}
	/// <summary>
	/// For each sampled point, sorts its candidates by travel time and walks them, keeping one best
	/// result under rules that differ by stage; a point with no candidate is marked invalid
	/// instead.
	/// </summary>
	private void FillBestPlayerInInfo(En_PlayStageType vrpStage, List<TrajectoryDistanceInfo> vrpInfoList)
	{
		foreach( TrajectoryDistanceInfo iCurrentInfo in vrpInfoList)
		{
			if(iCurrentInfo.Pr_PlayerInfoList == null || iCurrentInfo.Pr_PlayerInfoList.Count == 0)
			{
				iCurrentInfo.Pr_IsValid = false;
				continue;
			}
			
			//Sorting by time to player
			iCurrentInfo.Pr_PlayerInfoList.Sort(delegate(ReceivingPlayerResult x, ReceivingPlayerResult y) {
				return x.Pr_TimeToGo.CompareTo(y.Pr_TimeToGo);
			} );
			
			ReceivingPlayerResult bestInfoForTrajectory = null;
			foreach(ReceivingPlayerResult iCurrentReceivingInfo in iCurrentInfo.Pr_PlayerInfoList)
			{
				
				//choose first player with higher priority to get to ball speedwise
				if(bestInfoForTrajectory == null)
				{
					// The fastest candidate seeds the choice because the list was just sorted by
					// travel time.
					bestInfoForTrajectory = iCurrentReceivingInfo;
				}else
				{



					//no strategy includes best player for strike, we need two players who can strike the ball
					if(vrpStage == En_PlayStageType.Strike)
					{
						// Strike rules when both arrive in time: a held player more than 4.5 away
						// loses to anyone closer, e.g. 5.0 against 3.0; a held NONE priority loses
						// to anyone; a current NONE is skipped; otherwise strike timing decides.
						if(bestInfoForTrajectory.Pr_HasTimeToGetToTarget && iCurrentReceivingInfo.Pr_HasTimeToGetToTarget)
						{
							//best player should be closest then
							if(bestInfoForTrajectory.Pr_Distance > 4.5f && iCurrentReceivingInfo.Pr_Distance < bestInfoForTrajectory.Pr_Distance)
							{
								bestInfoForTrajectory = iCurrentReceivingInfo;
							}else if(bestInfoForTrajectory.Pr_Priority == En_PlayerReceivePriority.NONE)
							{
								bestInfoForTrajectory = iCurrentReceivingInfo;
							}else if(iCurrentReceivingInfo.Pr_Priority == En_PlayerReceivePriority.NONE)
							{
								continue;
							}else
							{
								//make a decision based of who can get faster, but that doesn't mean that we choose best strike player.

								
								float iFirstTimeToStrike = bestInfoForTrajectory.Pr_Player.Pr_ActionStrikeNew.GetTimeSequenceForStrikeOnPostion(bestInfoForTrajectory.Pr_Position, iCurrentReceivingInfo.Pr_TimeBallToTarget);
								float iSecondTimeToStrike = iCurrentReceivingInfo.Pr_Player.Pr_ActionStrikeNew.GetTimeSequenceForStrikeOnPostion(iCurrentReceivingInfo.Pr_Position, iCurrentReceivingInfo.Pr_TimeBallToTarget);
								
								// When the two strike times are within 1 second and priorities are
								// equal, the one nearer the target along x wins; otherwise the
								// shorter strike time wins. E.g. 1.8 against 2.5 differ by 0.7, so
								// with equal priority x-distance decides, while 1.2 against 2.5
								// goes to the 1.2 player.
								float fTimeToStrikeDif = Mathf.Abs(iFirstTimeToStrike - iSecondTimeToStrike);
								
						
					
								int iPriorityLevel = GetBetterPriorityReceiving(bestInfoForTrajectory,iCurrentReceivingInfo);
								
								Vector3 fTargetPositionZeroed = bestInfoForTrajectory.Pr_Position;
								// Only x is kept, so depth and height are ignored in the two
								// distances below.
								fTargetPositionZeroed = new Vector3(fTargetPositionZeroed.x,0,0);
								float fFirstDist = Vector3.Distance(new Vector3(bestInfoForTrajectory.Pr_Player.transform.position.x,0,0),fTargetPositionZeroed) ;
								float fSecondDist = Vector3.Distance(new Vector3(iCurrentReceivingInfo.Pr_Player.transform.position.x,0,0),fTargetPositionZeroed);
								if(fTimeToStrikeDif  < 1 && (iPriorityLevel == 0))
								{
									if(fSecondDist < fFirstDist)//closest players first, if they arealmost on same time
									{
										bestInfoForTrajectory = iCurrentReceivingInfo;
									}
								}else
								{
									if(iSecondTimeToStrike < iFirstTimeToStrike)
									{
										bestInfoForTrajectory = iCurrentReceivingInfo;
									}
								}
								
								
							}
						}else if(iCurrentReceivingInfo.Pr_HasTimeToGetToTarget)
						{
							// If the held strike candidate cannot arrive but the current one can,
							// the current one takes over; the continue below keeps the strike
							// stage out of the priority rules.
							bestInfoForTrajectory = iCurrentReceivingInfo;
						}
						
						continue;
					}
					
					if(vrpStage == En_PlayStageType.Defend)
					{
						// Defend: a candidate with more than 0.7 s to spare beats one without;
						// when both flags match, priority below decides.
						if(iCurrentReceivingInfo.Pr_HasSmallTimeToTarget && !bestInfoForTrajectory.Pr_HasSmallTimeToTarget)
						{
							bestInfoForTrajectory = iCurrentReceivingInfo;
							continue;
						}else if(!iCurrentReceivingInfo.Pr_HasSmallTimeToTarget && bestInfoForTrajectory.Pr_HasSmallTimeToTarget)
						{
							continue;
						}
					}
					
					
					
					//choose by priority
					int bestPriorityInfo = GetBetterPriorityReceiving(bestInfoForTrajectory,iCurrentReceivingInfo);
					// GetBetterPriorityReceiving returns 1 when the held result outranks the
					// current one, -1 when the current outranks it and 0 when they are equal.
					if(bestPriorityInfo == 0)
					{
						//if priority is same and receiving player has time to get to target position, receiving player is much better
						if(bestInfoForTrajectory.Pr_HasTimeToGetToTarget && iCurrentReceivingInfo.Pr_HasTimeToGetToTarget)
						{
							// With equal priority and both in time, facing comes first: if both
							// face the target the same way, the closer wins; otherwise the current
							// wins only if it faces the target, else the held one stays.
							if(bestInfoForTrajectory.Pr_TargetInFrontOfPlayer == iCurrentReceivingInfo.Pr_TargetInFrontOfPlayer)
							{
								if(Mathf.Abs(iCurrentReceivingInfo.Pr_Distance )< Mathf.Abs(bestInfoForTrajectory.Pr_Distance))
								{
									bestInfoForTrajectory = iCurrentReceivingInfo;
								}
							}else if(iCurrentReceivingInfo.Pr_TargetInFrontOfPlayer)
							{
								bestInfoForTrajectory = iCurrentReceivingInfo;
							}
						}else
						{
							// Equal priority but at least one late: the held one is kept if it is
							// in time, else the current if it is, else the closer of the two.
							bestInfoForTrajectory = GetInfoWhoWillMakeItToTarget(bestInfoForTrajectory,iCurrentReceivingInfo);
						}
					}else if(bestPriorityInfo == -1)
					{
						// The current outranks the held one, so it is passed first and kept
						// whenever it arrives in time.
						bestInfoForTrajectory = GetInfoWhoWillMakeItToTarget(iCurrentReceivingInfo,bestInfoForTrajectory);

					}else
					{
						//current player is better, no need to check another one..
						bestInfoForTrajectory = GetInfoWhoWillMakeItToTarget(bestInfoForTrajectory,iCurrentReceivingInfo);

					}
				}
				
				
			}
			
			// Every point with candidates gets a best result here, which the later steps rely on.
			iCurrentInfo.Pr_BestPlayerToGet = bestInfoForTrajectory;
			
		}

	}

	/// <summary>
	/// For every sampled point, builds a result for each non-null player whose reach covers the
	/// point's height. A non-zero vrpHeightRange replaces every player's own reach; e.g. 2.5 lets
	/// any player take a point at y 2.4 but no one a point at y 2.6.
	/// </summary>
	private void FillDistancesWithPlayersInfo(List<PlayerScript> vrpCurrentlyPlayingPlayers, float vrpHeightRange, List<TrajectoryDistanceInfo> vrpInfoList, En_PlayStageType vrpStage, TeamPositionBase vrpCurrentPositionSet)
	{
		foreach(TrajectoryDistanceInfo iCurrentInfo in vrpInfoList)
		{
			iCurrentInfo.Pr_PlayerInfoList = new List<ReceivingPlayerResult>(40);
			foreach(PlayerScript iCurrentPlayer in vrpCurrentlyPlayingPlayers)
			{
				if(iCurrentPlayer == null)
				{
					continue;
				}
				
				float fPlayerMaxHeight = iCurrentPlayer.GetPlayerMaxHeightRange();
				
				if(Mathf.Approximately(0, vrpHeightRange) == false)
				{
					fPlayerMaxHeight = vrpHeightRange;
				}
				

				if(iCurrentInfo.Pr_Position.y <= fPlayerMaxHeight)
				{
					ReceivingPlayerResult result = new ReceivingPlayerResult();
					
					Vector3 fTargetPositionZeroed = iCurrentInfo.Pr_Position;
					// Height is set to the player's own, so distance and travel time are measured
					// on the floor plane.
					fTargetPositionZeroed.y = iCurrentPlayer.transform.position.y;
					
					result.Pr_Distance = Mathf.Abs(Vector3.Distance(iCurrentPlayer.transform.position,fTargetPositionZeroed));
					
					float timeToGetToPosition =iCurrentPlayer.Pr_Movement.GetTimePlayerNeedToGetToPosition(fTargetPositionZeroed,En_PlayerMovementType.NORMAL);
					result.Pr_TimeToGo = timeToGetToPosition;
					
					float fDifference = 	iCurrentInfo.Pr_Time - timeToGetToPosition;
					result.Pr_Player = iCurrentPlayer;
					result.Pr_Position = fTargetPositionZeroed;
					result.Pr_HasTimeToGetToTarget = fDifference > 0;
					if(result.Pr_HasTimeToGetToTarget)
					{
						// Small time means more than 0.7 s to spare: with the ball arriving in 2.0
						// s, travel of 1.2 s gives true and 1.5 s gives false. For late players
						// the flag keeps its default false.
						result.Pr_HasSmallTimeToTarget = result.Pr_TimeToGo < iCurrentInfo.Pr_Time -0.7f ;
					}
					result.Pr_TargetInFrontOfPlayer =IsTargetInFrontOfPlayer(iCurrentPlayer,fTargetPositionZeroed);
					result.Pr_AngleToPosition = AngleBetweenPlayerAndPosition(iCurrentPlayer,fTargetPositionZeroed);
					result.Pr_TimeBallToTarget = iCurrentInfo.Pr_Time;
					result.Pr_Priority = vrpCurrentPositionSet.GetPriorityForPlayer(iCurrentPlayer, vrpStage);
					
					iCurrentInfo.Pr_PlayerInfoList.Add(result);
				}
			}
			
		
		}
	}
	/// <summary>
	/// Produces at most one point for a strike: it walks a reversed copy of the path, skips null,
	/// grounded and other-half points, and fills the single slot with the first point left, which
	/// is the latest airborne point on this team's half. With none, the returned list is empty.
	/// </summary>
	private List<TrajectoryDistanceInfo> FindStrikePosition(Vector3 vrpTargetBallPos,List<BallTrajectoryInfo> vrpTrajectories)
	{
		
		// Reversing the copy leaves the caller's list in its original order.
		List<BallTrajectoryInfo> listOfTrajectories = new List<BallTrajectoryInfo>(vrpTrajectories);
		//get reversed trajectories so i can search from end of trajectory
		listOfTrajectories.Reverse();
		
		

		
		List<TrajectoryDistanceInfo> distanceList = new List<TrajectoryDistanceInfo>(40);
		TrajectoryDistanceInfo info = new TrajectoryDistanceInfo();
		info.Pr_Distance = 0;
		distanceList.Add(info);
		
		
		foreach(BallTrajectoryInfo iCurrentInfo in listOfTrajectories)
		{
			if(iCurrentInfo == null)
			{
				continue;
			}
			
			//don't count trajectories that are on ground
			if(iCurrentInfo.Pr_IsOnGround)
			{
				continue;
			}
			
			if(IsPositionOnGoodSideOfTeam(iCurrentInfo.Pr_Position) == false)
			{
				continue;
			}
			
			Vector3 targetPosition = vrpTargetBallPos;
			float distance = Vector3.Distance(targetPosition ,vrpTargetBallPos);
			foreach(TrajectoryDistanceInfo iCurrentDistanceInfo in distanceList)
			{
				if(iCurrentDistanceInfo.Pr_IsValid == false && IsDistanceNearValue(distance,iCurrentDistanceInfo.Pr_Distance,0.15f))
				{			
					iCurrentDistanceInfo.Pr_Position = iCurrentInfo.Pr_Position;
					iCurrentDistanceInfo.Pr_Time = iCurrentInfo.GetLeftTimeToPosition();
					iCurrentDistanceInfo.Pr_IsValid = true;
					iCurrentDistanceInfo.Pr_Distance = distance;
					break;
				}
			}
			
		}


		return GetValidTrajectories(distanceList);
	}
	/// <summary>
	/// Builds rings of distance around the target, 0.2 apart up to a radius of at most 1, and fills
	/// each ring with the latest path point on this team's half at about that distance from the
	/// target.
	/// </summary>
	private List<TrajectoryDistanceInfo> FindDistances(Vector3 vrpTargetBallPos,float vrpTargetBallTime,List<BallTrajectoryInfo> vrpTrajectories ,Vector3 vrpCurrentBallPosition)
	{
		List<BallTrajectoryInfo> listOfTrajectories = new List<BallTrajectoryInfo>(vrpTrajectories);
		
		float MAX_SEARCH_DISTANCE = 1;
		float SEARCH_STEP = 0.2f;
		Vector3 currentNetPos = vrpCurrentBallPosition;
		currentNetPos.y = vrpTargetBallPos.y;
		// Half the gap between ball and target, with heights equalized, becomes the radius when it
		// is below 1 and not zero; e.g. a 1.2 gap gives a 0.6 radius.
		float distance = Mathf.Abs(Vector3.Distance(vrpTargetBallPos,currentNetPos))/2;
		if(distance < MAX_SEARCH_DISTANCE && Mathf.Approximately(distance,0) == false)
		{
			MAX_SEARCH_DISTANCE = distance;
		}
		
		List<TrajectoryDistanceInfo> distanceList = new List<TrajectoryDistanceInfo>(40);
		float iCounter = 0;
		while(iCounter <= MAX_SEARCH_DISTANCE)
		{
			TrajectoryDistanceInfo info = new TrajectoryDistanceInfo();
			info.Pr_Distance = iCounter;
			distanceList.Add(info);
			iCounter +=SEARCH_STEP;
		}
		
		listOfTrajectories.Reverse();
		
				
		//find the latest trajectory that lands and set position to it. it is trajectory for strikes and all
		if(Mathf.Approximately( distance,0))
		{
			// When ball and target coincide, the target moves to the last grounded point of the
			// path, which comes first in the reversed list; with no grounded point it stays where
			// it was.
			foreach(BallTrajectoryInfo iCurrentInfo in listOfTrajectories)
			{
				if(iCurrentInfo == null)
				{
					continue;
				}
				
				if(iCurrentInfo.Pr_IsOnGround)
				{
					vrpTargetBallPos = iCurrentInfo.Pr_Position;
					break;
				}
				
			}
		}
		
		
		
		
		// Unlike the strike search, grounded points are kept here, and because the list is
		// reversed, later points claim rings first.
		foreach(BallTrajectoryInfo iCurrentInfo in listOfTrajectories)
		{
			if(iCurrentInfo == null)
			{
				continue;
			}
			
			if(IsPositionOnGoodSideOfTeam(iCurrentInfo.Pr_Position) == false )
			{
				continue;
			}
			
			Vector3 targetPosition = vrpTargetBallPos;
			// Target height is set to the point's, so the distance is measured across the floor
			// plane.
			targetPosition.y =iCurrentInfo.Pr_Position.y;
			float fDistanceBtwTargetAndTrajectory  = Vector3.Distance(targetPosition,iCurrentInfo.Pr_Position);

			foreach(TrajectoryDistanceInfo iCurrentDistanceInfo in distanceList)
			{
				
				// The tolerance is a third of the step, so the windows around neighbouring rings
				// do not overlap and each point fills at most one ring; the ring's distance is
				// then overwritten with the measured one.
				if(iCurrentDistanceInfo.Pr_IsValid == false && IsDistanceNearValue(fDistanceBtwTargetAndTrajectory,iCurrentDistanceInfo.Pr_Distance,SEARCH_STEP/3))
				{
					
					iCurrentDistanceInfo.Pr_Position = iCurrentInfo.Pr_Position;
					iCurrentDistanceInfo.Pr_Time = iCurrentInfo.GetLeftTimeToPosition();
					iCurrentDistanceInfo.Pr_IsValid = true;
					iCurrentDistanceInfo.Pr_Distance = fDistanceBtwTargetAndTrajectory;
				}
			}
			
		}
		
		return GetValidTrajectories(distanceList);
	}
	
	
	private List<TrajectoryDistanceInfo> GetValidTrajectories(List<TrajectoryDistanceInfo> vrpTrajectories)
	{
		// Keeps only entries flagged valid, as a new list.
		return new List<TrajectoryDistanceInfo>(from s in vrpTrajectories where s.Pr_IsValid ==true select s);
	}
	private int GetBetterDistance(ReceivingPlayerResult vrpFirst, ReceivingPlayerResult vrpSecond)
	{
		// Returns 1 when the first is strictly closer, 0 when the distances are approximately
		// equal and -1 otherwise; the strict test runs first, so a nearly equal but smaller first
		// distance gives 1.
		if(vrpFirst.Pr_Distance < vrpSecond.Pr_Distance)
		{
			return 1;
		}
		
		if(Mathf.Approximately(vrpFirst.Pr_Distance,vrpSecond.Pr_Distance))
		{
			return 0;
		}
		return -1;
	}
	/// <summary>
	/// Gets the better priority receiving.
	/// </summary>
	/// <returns>The better priority receiving.</returns>
	/// <param name="vrpFirst">Vrp first.</param>
	/// <param name="vrpSecond">Vrp second.</param>
	private int GetBetterPriorityReceiving(ReceivingPlayerResult vrpFirst,ReceivingPlayerResult vrpSecond)
	{
		//same, best
		if(vrpFirst.Pr_Priority == vrpSecond.Pr_Priority)
		{
			return 0;
		}
		// Ranking is BEST, MEDIUM, LOW, then any other value; when the first is outside those
		// three and differs from the second, the result is -1, e.g. NONE against LOW.
		if(vrpFirst.Pr_Priority == En_PlayerReceivePriority.BEST)
		{
			return 1;
		}
		//medium , best , medium low , medium none , low medium none low
		if(vrpFirst.Pr_Priority == En_PlayerReceivePriority.MEDIUM)
		{
			if(vrpSecond.Pr_Priority == En_PlayerReceivePriority.BEST)
			{
				return -1;
			}
			return 1;
		}
		
		if(vrpFirst.Pr_Priority == En_PlayerReceivePriority.LOW)
		{
			if(vrpSecond.Pr_Priority == En_PlayerReceivePriority.BEST || vrpSecond.Pr_Priority == En_PlayerReceivePriority.MEDIUM)
			{
				return -1;
			}
			return 1;
		}
		
		//low, non
		return -1;
	}
	private float AngleBetweenPlayerAndPosition(PlayerScript vrpPlayer,Vector3 vrpPosition)
	{
		// Works in the x-z plane: the unsigned angle from +z to the target direction, negated when
		// the target has smaller z. A target straight behind along -z gives -180, and one to
		// either side at equal z gives +90, so the sign marks forward or back, not left or right.
		Vector2 playerPos = new Vector2(vrpPlayer.transform.position.x,vrpPlayer.transform.position.z);
		Vector2 targetPosition = new Vector2(vrpPosition.x,vrpPosition.z);
		
		Vector2 directionToTarget = targetPosition- playerPos;
		float sign = (targetPosition.y < playerPos.y) ? -1.0f : 1.0f;
		return Vector2.Angle(Vector2.up,directionToTarget)*sign;
		
	}
	private bool IsAngleForAttack(float vrpAngle)
	{
		// Open range: exactly 25 or -25 does not count.
		return vrpAngle < 25 && vrpAngle > -25;
	}
	/// <summary>
	/// Gets the info who will make it to target.
	/// </summary>
	/// <returns>The info who will make it to target.</returns>
	/// <param name="vrpPriority">Vrp priority.</param>
	/// <param name="vrpSecond">Vrp second.</param>
	private ReceivingPlayerResult GetInfoWhoWillMakeItToTarget(ReceivingPlayerResult vrpPriority ,ReceivingPlayerResult vrpSecond)
	{
		// Prefers the first argument: it wins if in time, else the second if in time, else the
		// nearer one, with the first kept on equal distances.
		if(vrpPriority.Pr_HasTimeToGetToTarget)
		{
			return vrpPriority;
		}
		
		if(vrpSecond.Pr_HasTimeToGetToTarget)
		{
			return vrpSecond;
		}
		
		if(Mathf.Abs(vrpPriority.Pr_Distance) >Mathf.Abs(vrpSecond.Pr_Distance) )
		{
			
			return vrpSecond;
		}
		return vrpPriority;
	}
	/// <summary>
	/// Determines whether player has target in front of him (receiving ball)
	/// </summary>
	/// <returns><c>true</c> if this instance is target in front of player the specified vrpPlayer vrpTarget; otherwise, <c>false</c>.</returns>
	/// <param name="vrpPlayer">Vrp player.</param>
	/// <param name="vrpTarget">Vrp target.</param>
	private bool IsTargetInFrontOfPlayer(PlayerScript vrpPlayer,Vector3 vrpTarget)
	{
		// Team up owns positive z (see IsPositionOnGoodSideOfTeam), so in front means the target
		// has smaller z than the player, toward zero; for the other team the comparison flips, and
		// equal z is never in front.
		if(Pr_IsTeamUp)
		{
			return vrpPlayer.transform.position.z > vrpTarget.z;
		}else
		{
			return vrpPlayer.transform.position.z < vrpTarget.z;
		}
	}
	private bool IsPlayerOnExcludedList(PlayerScript vrpPlayer, PlayerScript[] vrpExcludedPlayers)
	{
		// A null player or a null or empty array returns false; otherwise each entry is compared
		// with ==.
		if(vrpPlayer == null || vrpExcludedPlayers == null || vrpExcludedPlayers.Length == 0)
		{
			return false;
		}
		
		for(int iCounter=0; iCounter < vrpExcludedPlayers.Length; iCounter++)
		{
			if(vrpExcludedPlayers[iCounter] == vrpPlayer)
			{
				return true;
			}
		}
		
		return false;		
	}
	private bool IsDistanceNearValue(float vrpDistance,float vrpValue,float vrpEpsilon)
	{
		// Inclusive band: with value 0.2 and epsilon 0.05, both 0.15 and 0.25 count.
		return vrpDistance >= vrpValue - vrpEpsilon && vrpDistance <= vrpValue+ vrpEpsilon; 
	}
	private bool IsPositionOnGoodSideOfTeam(Vector3 vrpPosition)
	{
		// A position with z exactly 0 belongs to neither team.
		if(Pr_IsTeamUp)
		{
			if(vrpPosition.z > 0)
			{
				return true;
			}
		}else
		{
			if(vrpPosition.z < 0)
			{
				return true;
			}	
		}
		return false;
		
	}
}
/// <summary>
/// One sampled ball point: its distance slot and validity flag from the samplers, its position and
/// remaining time, the candidate results and the chosen one.
/// </summary>
public class TrajectoryDistanceInfo
{
	public TrajectoryDistanceInfo ()
	{
	}
	public bool Pr_IsValid {get;set;}
	public float Pr_Distance {get;set;}
	public Vector3 Pr_Position{get;set;}
	public float Pr_Time{get;set;}
	public List<ReceivingPlayerResult> Pr_PlayerInfoList{get;set;}
	public ReceivingPlayerResult Pr_BestPlayerToGet{get;set;}
	
	public override string ToString ()
	{
		// Formats the point and its chosen player for logs; without a choice a placeholder is
		// printed.
		string bestPlayerString = " no Best player ";
		if(Pr_BestPlayerToGet != null)
		{
			bestPlayerString = Pr_BestPlayerToGet.Pr_Player + " playerTime " + Pr_BestPlayerToGet.Pr_TimeToGo + " Distance " + Pr_BestPlayerToGet.Pr_Distance;

		}
		return "TrajDistInfo Valid? " + Pr_IsValid +" Distance " + Pr_Distance + " Position " + Pr_Position + " Time " + Pr_Time + bestPlayerString;
	}
}
internal class PlayerChangeInfo
{
	/// <summary>
	/// Copies the player's id and nominal position when constructed, so later changes to the player
	/// do not show here.
	/// </summary>
	public PlayerChangeInfo(PlayerScript vrpPlayer)
	{
		PlayerId = vrpPlayer.Pr_PlayerInfo.Pr_PlayerId;
		Position = vrpPlayer.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition;
	}
	public long PlayerId;
	public En_PlayerPositionName Position;
}
