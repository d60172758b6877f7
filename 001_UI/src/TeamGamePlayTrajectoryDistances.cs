/*
 * Chooses where along a ball trajectory a player should meet the ball, and which player that is.
 * FindDistances runs a fixed pipeline. CreateDistances collects trajectory points within 1 unit of
 * the target, FillDistancesWithPlayersInfo adds one entry per player who can reach each point,
 * with ground distance and a time rating, and FillBestPlayers picks one entry per point. The last
 * steps drop points without a pick or whose pick has no time, sort the rest by receiving priority,
 * and keep the best time rating. The helpers are static and sort only copies, so the caller's
 * lists keep their order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TeamGamePlayTrajectoryDistances
{
    #region Class functions
    /// <summary>
    /// Each step relies on the one before it: best players exist only after entries are filled, and
    /// the final selection looks only at Pr_BestPlayer. A vrpMaxPlayerHeight of zero means each
    /// player's own height range is used.
    /// </summary>
    public static TeamGamePlayTrajectoryDistanceInfo FindDistances(List<BallTrajectoryInfo> vrpTrajectories,
                                                                   BallTrajectoryInfo vrpTargetTrajectory,
                                                                   List<PlayerScript> vrpAllowedPlayers,
                                                                   float vrpMaxPlayerHeight,
                                                                   En_PlayStageType vrpStage, TeamPositionBase vrpCurrentPositions)
    {
        List<TeamGamePlayTrajectoryDistanceInfo> vrlLists = CreateDistances(vrpTrajectories, vrpTargetTrajectory, vrpStage);

        FillDistancesWithPlayersInfo(vrlLists, vrpAllowedPlayers, vrpCurrentPositions, vrpStage, vrpMaxPlayerHeight);

        FillBestPlayers(vrlLists, vrpStage);

        // Finding the best distance info from all possible
        List<TeamGamePlayTrajectoryDistanceInfo> vrlValidLists = GetValidDistances(vrlLists);
    
        if(!HasListValues(vrlValidLists))
        {
            return null;
        }
    
        List<TeamGamePlayTrajectoryDistanceInfo> vrlBestTimeList = FindWithTimeSortedByPriority(vrlValidLists);
    
        if(!HasListValues(vrlBestTimeList))
        {
            return null;
        }
    
        return FindWithBestTime(vrlBestTimeList);
    }

    /// <summary>
    /// Linear scan that keeps the current pick unless CompareTimePriority rates it greater than the
    /// next entry. On a tie the earlier entry wins, and because the input is already sorted by
    /// receiving priority, ties go to the entry that sorted first there.
    /// </summary>
    static TeamGamePlayTrajectoryDistanceInfo FindWithBestTime(List<TeamGamePlayTrajectoryDistanceInfo> vrpList)
    {
        TeamGamePlayTrajectoryDistanceInfo vrlReturn = null;

        foreach(var vrlInfo in vrpList)
        {
            if(vrlReturn == null)
            {
                vrlReturn = vrlInfo;
                continue;
            }

            int vrlReturnVal = TeamGamePlayTrajectoryDistancePlayerInfo.CompareTimePriority(vrlReturn.Pr_BestPlayer, vrlInfo.Pr_BestPlayer);

            if(vrlReturnVal > 0)
			{
				vrlReturn = vrlInfo;
			}
		}

		return vrlReturn;
	}

	/// <summary>
	/// Drops points whose best player has DONT_HAVE_TIME and sorts the rest with
	/// CompareReceivingPriority. Returns null, not an empty list, when nothing is left, which
	/// FindDistances checks with HasListValues.
	/// </summary>
	static List<TeamGamePlayTrajectoryDistanceInfo> FindWithTimeSortedByPriority(List<TeamGamePlayTrajectoryDistanceInfo> vrpList)
	{
		List<TeamGamePlayTrajectoryDistanceInfo> vrlList = vrpList.FindAll((TeamGamePlayTrajectoryDistanceInfo vrlItem) => vrlItem.Pr_BestPlayer.Pr_TimePriority != En_SelectRecivingPlayerTimePriority.DONT_HAVE_TIME);

        if (vrlList == null || vrlList.Count == 0)
        {
            return null;
        }

        vrlList.Sort((x, y) => TeamGamePlayTrajectoryDistancePlayerInfo.CompareReceivingPriority(x.Pr_BestPlayer, y.Pr_BestPlayer));

		return vrlList;
	}

	/// <summary>
	/// Points with no player entries get no best player in FillBestPlayers, so this keeps only
	/// points where one was set.
	/// </summary>
	static List<TeamGamePlayTrajectoryDistanceInfo> GetValidDistances(List<TeamGamePlayTrajectoryDistanceInfo> vrpLists)
	{
		return vrpLists.FindAll((vrlItem) => (vrlItem.Pr_BestPlayer != null));
	}

	static void FillBestPlayers(List<TeamGamePlayTrajectoryDistanceInfo> vrpLists, En_PlayStageType vrpStage)
	{
		foreach(var vrlInfo in vrpLists)
		{
			if(vrlInfo.Pr_PlayersInfo.Count > 0)
			{
				vrlInfo.Pr_BestPlayer = FindBestPlayerInfoInList(vrlInfo.Pr_PlayersInfo, vrpStage);
			}
		}
	}
	/// <summary>
	/// For Defend and Pass, only the best time tier present is kept, and if it holds a single entry
	/// that entry wins at once. Otherwise the tier is narrowed to the best receiving tier and the
	/// entry closest on the ground is taken. If the receiving narrowing comes out empty, the whole
	/// time tier is used instead.
	/// </summary>
	static TeamGamePlayTrajectoryDistancePlayerInfo FindBestPlayerInfoInList(List<TeamGamePlayTrajectoryDistancePlayerInfo> vrpList, En_PlayStageType vrpStage)
	{
		if(vrpStage == En_PlayStageType.Defend || vrpStage == En_PlayStageType.Pass)
		{
			List<TeamGamePlayTrajectoryDistancePlayerInfo> vrlSortedList4 = GetWithBestTimePriority(vrpList);

			if(HasSingleValue(vrlSortedList4))
			{
				return vrlSortedList4[0];
			}

			List<TeamGamePlayTrajectoryDistancePlayerInfo> vrlSortedList5 = GetWithBestReceivingPriority(vrlSortedList4);
			var sortedDistance2 = SortDistance(vrlSortedList5, vrlSortedList4);

			return sortedDistance2[0];
		}
	
		// Other stages walk the entries nearest first, starting from the closest. Only entries
		// rated neither BEST nor DONT_HAVE_TIME in time can replace the pick, and only when
		// CompareReceivingPriority ranks them ahead. The walk returns as soon as the current pick
		// has receiving priority BEST.
		var vrlSortedDistance = SortDistance(null, vrpList);
	
		TeamGamePlayTrajectoryDistancePlayerInfo vrlReturnInfo = null;

		foreach (var vrlInfo in vrlSortedDistance)
		{
			if (vrlReturnInfo == null)
			{
				vrlReturnInfo = vrlInfo;
				continue;
			}

			if (vrlInfo.Pr_TimePriority != En_SelectRecivingPlayerTimePriority.BEST &&
			    vrlInfo.Pr_TimePriority != En_SelectRecivingPlayerTimePriority.DONT_HAVE_TIME)
			{
				var vrlResult = TeamGamePlayTrajectoryDistancePlayerInfo.CompareReceivingPriority(vrlReturnInfo, vrlInfo);

				if(vrlResult > 0)
				{
					vrlReturnInfo = vrlInfo;
				}
			}

			if(vrlReturnInfo.Pr_Priority == En_PlayerReceivePriority.BEST)
			{
				return vrlReturnInfo;
			}
		}

        return vrlReturnInfo;
    }

    static bool HasSingleValue<Template>(List<Template> vrpList)
    {
        return vrpList != null && vrpList.Count == 1;
    }

    /// <summary>
    /// Sorts a copy of vrpList by ascending ground distance, or a copy of vrpAlternateList when
    /// vrpList is null or empty. List.Sort is unstable, so entries with equal distances may come
    /// out in either order.
    /// </summary>
    static List<TeamGamePlayTrajectoryDistancePlayerInfo> SortDistance(List<TeamGamePlayTrajectoryDistancePlayerInfo> vrpList,
                                                                       List<TeamGamePlayTrajectoryDistancePlayerInfo> vrpAlternateList)
    {
        List<TeamGamePlayTrajectoryDistancePlayerInfo> vrlList = new List<TeamGamePlayTrajectoryDistancePlayerInfo>((!HasListValues(vrpList)) ? vrpAlternateList : vrpList);

        vrlList.Sort((x, y) => x.Pr_DistanceOnGround.CompareTo(y.Pr_DistanceOnGround));

        return vrlList;
    }

    static List<TeamGamePlayTrajectoryDistancePlayerInfo> SortReceivingPriority(List<TeamGamePlayTrajectoryDistancePlayerInfo> vrpList)
    {
        List<TeamGamePlayTrajectoryDistancePlayerInfo> vrlList = new List<TeamGamePlayTrajectoryDistancePlayerInfo>(vrpList);
        vrlList.Sort(TeamGamePlayTrajectoryDistancePlayerInfo.CompareReceivingPriority);

        return vrlList;
    }

    static List<TeamGamePlayTrajectoryDistancePlayerInfo> SortTimePriorty(List<TeamGamePlayTrajectoryDistancePlayerInfo> vrpList)
    {
        List<TeamGamePlayTrajectoryDistancePlayerInfo> vrlList = new List<TeamGamePlayTrajectoryDistancePlayerInfo>(vrpList);
        vrlList.Sort(TeamGamePlayTrajectoryDistancePlayerInfo.CompareTimePriority);

        return vrlList;
    }

    /// <summary>
    /// Sorts a copy, then tries the tiers BEST, MEDIUM, LOW and LOWEST in turn (four checks) and
    /// returns every entry of the first non-empty tier, in sorted order. An empty list means no
    /// entry had any of these four values.
    /// </summary>
    static List<TeamGamePlayTrajectoryDistancePlayerInfo> GetWithBestReceivingPriority(List<TeamGamePlayTrajectoryDistancePlayerInfo> vrpList)
    {
        List<TeamGamePlayTrajectoryDistancePlayerInfo> vrlSortedList = SortReceivingPriority(vrpList);
        En_PlayerReceivePriority vrlCheckOrder = En_PlayerReceivePriority.BEST;

        for (int i = 0; i < 4; i++)
        {
            List<TeamGamePlayTrajectoryDistancePlayerInfo> vrlBestList = FindAllWithPriority(vrlSortedList, vrlCheckOrder);

            if(HasListValues(vrlBestList))
            {
                return vrlBestList;
            }

            switch(vrlCheckOrder)
            {
				case En_PlayerReceivePriority.BEST:
				{
					vrlCheckOrder = En_PlayerReceivePriority.MEDIUM;
					break;
				}

				case En_PlayerReceivePriority.MEDIUM:
				{
					vrlCheckOrder = En_PlayerReceivePriority.LOW;
					break;
				}

				case En_PlayerReceivePriority.LOW:
				{
                    vrlCheckOrder = En_PlayerReceivePriority.LOWEST;
					break;
				}
			}
		}

		return new List<TeamGamePlayTrajectoryDistancePlayerInfo>();
	}

	/// <summary>
	/// The same tiered search for arrival time, checking BEST, then NORMAL, then DONT_HAVE_TIME. A
	/// list holding only other values gives an empty result.
	/// </summary>
	static List<TeamGamePlayTrajectoryDistancePlayerInfo> GetWithBestTimePriority(List<TeamGamePlayTrajectoryDistancePlayerInfo> vrpList)
	{
		List<TeamGamePlayTrajectoryDistancePlayerInfo> vrlSortedList = SortTimePriorty(vrpList);
		En_SelectRecivingPlayerTimePriority vrlCheckOrder = En_SelectRecivingPlayerTimePriority.BEST;

		for(int i = 0; i < 3; i++)
		{
			List<TeamGamePlayTrajectoryDistancePlayerInfo> vrlBestList = FindAllWithPriority(vrlSortedList, vrlCheckOrder);
		
			if(HasListValues(vrlBestList))
			{
				return vrlBestList;
			}
		
			switch(vrlCheckOrder)
			{
				case En_SelectRecivingPlayerTimePriority.BEST:
				{
					vrlCheckOrder = En_SelectRecivingPlayerTimePriority.NORMAL;
					break;
				}
		
				case En_SelectRecivingPlayerTimePriority.NORMAL:
				{
					vrlCheckOrder = En_SelectRecivingPlayerTimePriority.DONT_HAVE_TIME;
					break;
				}
			}
		}
		
		return new List<TeamGamePlayTrajectoryDistancePlayerInfo>();
	}

	static bool HasListValues<Template>(List<Template> vrpList)
    {
        return vrpList != null && vrpList.Count > 0;
    }

    /// <summary>
    /// Overloads are chosen by enum type: this one filters on receiving priority, the next one on
    /// time priority.
    /// </summary>
    static List<TeamGamePlayTrajectoryDistancePlayerInfo> FindAllWithPriority(List<TeamGamePlayTrajectoryDistancePlayerInfo> vrpList, En_PlayerReceivePriority vrpPriority)
    {
        return vrpList.FindAll((vrlData) => vrlData.Pr_Priority==vrpPriority);
    }

    static List<TeamGamePlayTrajectoryDistancePlayerInfo> FindAllWithPriority(List<TeamGamePlayTrajectoryDistancePlayerInfo> vrpList, En_SelectRecivingPlayerTimePriority vrpPriority)
    {
        return vrpList.FindAll((vrlData) => vrlData.Pr_TimePriority==vrpPriority);
    }

    /// <summary>
    /// Builds one entry per point and player. A non-zero vrpMaxPlayerHeight overrides each player's
    /// own reach, and a point above the reach is skipped for that player. Ground distance runs from
    /// the point with y set to 0 to the player's full transform position, and the run time is
    /// measured to that ground point.
    /// </summary>
    static void FillDistancesWithPlayersInfo(List<TeamGamePlayTrajectoryDistanceInfo> vrpDistances, List<PlayerScript> vrpAllowedPlayers,
                                             TeamPositionBase vrpCurrentPositions, En_PlayStageType vrpStage, float vrpMaxPlayerHeight)
    {
        foreach (var vrlDistanceInfo in vrpDistances)
        {
            // Filling the list with the allowed players
            foreach (var vrlPlayerInfo in vrpAllowedPlayers)
            {
                float vrlHeightNeeded = (!Mathf.Approximately(0f, vrpMaxPlayerHeight)) ? vrpMaxPlayerHeight : vrlPlayerInfo.GetPlayerMaxHeightRange();

                Vector3 vrlPosition = vrlDistanceInfo.Pr_Trajectory.Pr_Position;

                if(vrlPosition.y > vrlHeightNeeded)
                {
                    continue;
                }

                Vector3 vrlPositionOnGround = vrlDistanceInfo.Pr_Trajectory.Pr_Position;
                vrlPositionOnGround.y = 0f;

                TeamGamePlayTrajectoryDistancePlayerInfo vrlInfoData = new TeamGamePlayTrajectoryDistancePlayerInfo();
                vrlInfoData.Pr_Player = vrlPlayerInfo;

                vrlInfoData.Pr_DistanceOnGround = Vector3.Distance(vrlPositionOnGround, vrlPlayerInfo.transform.position);
                vrlInfoData.Pr_TimeToPosition = vrlPlayerInfo.Pr_Movement.GetTimePlayerNeedToGetToPosition(vrlPositionOnGround, En_PlayerMovementType.NORMAL);

                float vrlTimeToPostion = vrlDistanceInfo.Pr_Trajectory.GetLeftTimeToPosition();
                float vrlTimeLeftForPlayer = vrlTimeToPostion - vrlInfoData.Pr_TimeToPosition;

                // BEST means the player's run is shorter than the flight time minus 0.7 s, so more
                // than 0.7 s is left to spare. Example: with 2 s of flight left and a 0.5 s run,
                // 1.5 s is left, so the result is BEST. With a 1.5 s run, 0.5 s is left, so the
                // result is NORMAL.
                if(vrlTimeLeftForPlayer > 0 && vrlInfoData.Pr_TimeToPosition < vrlTimeToPostion - 0.7f)
                {
                    vrlInfoData.Pr_TimePriority = En_SelectRecivingPlayerTimePriority.BEST;
                }
                else if(vrlTimeLeftForPlayer > 0)
                {
                    vrlInfoData.Pr_TimePriority = En_SelectRecivingPlayerTimePriority.NORMAL;
                }

                else
                {
                    // A run as long as the remaining flight or longer, e.g. 2.5 s against 2 s,
                    // leaves no time. The entry is still kept here, and the later tier and time
                    // filters rank it last or drop it.
                    vrlInfoData.Pr_TimePriority = En_SelectRecivingPlayerTimePriority.DONT_HAVE_TIME;
                }

                // Getting information on who has the highest priority now
                En_PlayerReceivePriority vrlReceivePriority = vrpCurrentPositions.GetPriorityForPlayer(vrlPlayerInfo, vrpStage);

                // In the Strike stage an entry is kept only when the strike sequence time for that
                // point is greater than the ball's remaining time to it. Other stages keep every
                // entry that passed the height check.
                if(vrpStage == En_PlayStageType.Strike)
                {
                    vrlInfoData.Pr_TimeStrike = vrlPlayerInfo.Pr_ActionStrikeNew.GetTimeSequenceForStrikeOnPostion(vrlDistanceInfo.Pr_Trajectory.Pr_Position, vrlTimeToPostion);

                    if(vrlInfoData.Pr_TimeStrike > vrlTimeToPostion)
                    {
                        vrlDistanceInfo.Pr_PlayersInfo.Add(vrlInfoData);
                    }
                }
                else
                {
                    vrlDistanceInfo.Pr_PlayersInfo.Add(vrlInfoData);
                }
            }
        }
    }

    /// <summary>
    /// Reverses a copy of the list, finds the target with ==, and scans from it to the end of the
    /// reversed list, keeping each point within 1 unit (3D) of the target. Example: with p0..p3 and
    /// target p2, the reversed order is p3, p2, p1, p0, and the scan checks p2, p1 and p0. The
    /// target itself (distance 0) is always kept, along with nearby points that come before it in
    /// the original order. A target missing from the list gives an empty result.
    /// </summary>
    static List<TeamGamePlayTrajectoryDistanceInfo> CreateDistances(List<BallTrajectoryInfo> vrpTrajectories, BallTrajectoryInfo vrpTarget, En_PlayStageType vrpStage)
    {
        List<TeamGamePlayTrajectoryDistanceInfo> vrlDistances = new List<TeamGamePlayTrajectoryDistanceInfo>();

        List<BallTrajectoryInfo> vrlTrajectories = new List<BallTrajectoryInfo>(vrpTrajectories);
        vrlTrajectories.Reverse();

        int vrlIndexForTarget = vrlTrajectories.FindIndex((vrlTrajectory) => (vrlTrajectory == vrpTarget));
        if(vrlIndexForTarget == -1)
        {
            return vrlDistances;
        }

        float vrlMaxDistanceGround = 1f;

        int vrlMaxEnd = vrlTrajectories.Count;

        if(vrpStage == En_PlayStageType.Strike)
        {
            vrlMaxEnd = vrlIndexForTarget + 1;
        }

        for(int i = vrlIndexForTarget; i >= 0 && i < vrlTrajectories.Count; i++)
        {
            var vrlTarget = vrlTrajectories[i];

            if(Vector3.Distance(vrlTarget.Pr_Position, vrpTarget.Pr_Position) < vrlMaxDistanceGround)
            {
                TeamGamePlayTrajectoryDistanceInfo vrlInfo = new TeamGamePlayTrajectoryDistanceInfo();
                vrlInfo.Pr_Trajectory = vrlTarget;

                vrlDistances.Add(vrlInfo);
            }
        }

        return vrlDistances;
    }
#endregion
}
