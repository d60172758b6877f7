/*
 * Picks which player of one team should receive the ball. The constructor keeps only the
 * trajectory points on the team's own side of the net, sorts them by time and chooses the target
 * point from that filtered list. FindBestTrajectory then passes the trajectories, the target and
 * the players not on the excluded list to TeamGamePlayTrajectoryDistances.FindDistances. When that
 * returns null, it falls back to the player nearest the target on the ground. The remaining
 * classes carry the result and per-player timing and priority data, with comparers that order
 * priorities from best to worst.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TeamGamePlaySelectReceivingPlayer
{

    /// <summary>
    /// Order matters here: Pr_Trajectories must be filtered and sorted before the target trajectory
    /// is chosen from it, so the target is picked from this team's side only.
    /// </summary>
    public TeamGamePlaySelectReceivingPlayer(PlayerScript[] vrpPlayers, bool vrpTeamIsUp, List<BallTrajectoryInfo> vrpTrajectories, List<long> vrpExcludedPlayersIds, Vector3 vrpTargetPosition, En_PlayStageType vrpStageType)
    {
        Pr_TeamIsUp                         = vrpTeamIsUp;
        Pr_Players                          = vrpPlayers;
        Pr_Trajectories                     = SelectTrajectoriesInGoodSideOfNet(vrpTrajectories);
        Pr_ExcludedPlayersIds               = vrpExcludedPlayersIds;
        Pr_TargetTrajectory                 = BallTrajectoryInfo.FindBestTrajectoryForPosition(Pr_Trajectories, vrpTargetPosition);
        Pr_StageType                        = vrpStageType;
    }

    #region Properties

    private List<BallTrajectoryInfo> Pr_Trajectories
    {
        get;
        set;
    }

    private List<long> Pr_ExcludedPlayersIds
    {
        get;
        set;
    }

    private BallTrajectoryInfo Pr_TargetTrajectory
    {
        get;
        set;
    }

    private En_PlayStageType Pr_StageType
    {
        get;
        set;
    }

    private PlayerScript[] Pr_Players
    {
        get;
        set;
    }

    private bool Pr_TeamIsUp
    {
        get;
        set;
    }
    #endregion

    #region Public

    /// <summary>
    /// Returns the trajectory point, the best player's ground distance and that player's id found
    /// by FindDistances; the height limit, stage type and team position only feed that search.
    /// </summary>
    public TeamGamePlaySelectReceivingPlayerResult FindBestTrajectory(float vrpMaxPlayerHeight, TeamPositionBase vrpPosition)
    {

        TeamGamePlayTrajectoryDistanceInfo DistanceInfo = TeamGamePlayTrajectoryDistances.FindDistances(Pr_Trajectories, Pr_TargetTrajectory, GetNotExcludedPlayers(), vrpMaxPlayerHeight, Pr_StageType, vrpPosition);

        // With no distance info, the fallback still uses the target trajectory but ignores player
        // timing and priority.
        if (DistanceInfo == null)
            return FindClosestPlayerToTarget(Pr_TargetTrajectory);

        TeamGamePlaySelectReceivingPlayerResult TaskResult = new TeamGamePlaySelectReceivingPlayerResult();
        TaskResult.Pr_BallTrajectory = DistanceInfo.Pr_Trajectory;
        TaskResult.Pr_Distance = DistanceInfo.Pr_BestPlayer.Pr_DistanceOnGround;
        TaskResult.Pr_PlayerId = DistanceInfo.Pr_BestPlayer.Pr_Player.Pr_PlayerInfo.Pr_PlayerId;

        return TaskResult;

    }

    #endregion


    #region Private

    /// <summary>
    /// Keeps the points on this team's side and sorts them by ascending time, so the earliest point
    /// comes first.
    /// </summary>
    private List<BallTrajectoryInfo> SelectTrajectoriesInGoodSideOfNet(List<BallTrajectoryInfo> vrpTrajectories)
    {
        List<BallTrajectoryInfo> ReturnValue = new List<BallTrajectoryInfo>(vrpTrajectories.FindAll(delegate (BallTrajectoryInfo vrlTrajectory)
        {
            return IsPositionOnGoodSideOfTeam(vrlTrajectory.Pr_Position);
        }));

        ReturnValue.Sort(delegate (BallTrajectoryInfo x, BallTrajectoryInfo y)
        {
            return x.Pr_Time.CompareTo(y.Pr_Time);
        });

        return ReturnValue;
    }

    /// <summary>
    /// The team up owns positive z and the other team negative z; a point exactly at z 0 belongs to
    /// neither and is dropped.
    /// </summary>
    private bool IsPositionOnGoodSideOfTeam(Vector3 vrpPosition)
    {
        if (Pr_TeamIsUp)
        {
            return vrpPosition.z > 0f;
        }
        return vrpPosition.z < 0f;
    }

    /// <summary>
    /// Copies the array into a list and keeps only players that are neither null nor excluded.
    /// </summary>
    private List<PlayerScript> GetNotExcludedPlayers()
    {
        List<PlayerScript> ReturnValue = new List<PlayerScript>(Pr_Players);
        return ReturnValue.FindAll(delegate (PlayerScript vrlPlayer)
        {
            return !IsPlayerOnExcludedList(vrlPlayer);
        });
    }

    /// <summary>
    /// A null player counts as excluded so callers skip it, and a null or empty exclusion list
    /// excludes no one.
    /// </summary>
    private bool IsPlayerOnExcludedList(PlayerScript vrpPlayer)
    {
        if (vrpPlayer == null)
            return true;

        if (Pr_ExcludedPlayersIds == null || Pr_ExcludedPlayersIds.Count == 0)
            return false;

        return Pr_ExcludedPlayersIds.Contains(vrpPlayer.Pr_PlayerInfo.Pr_PlayerId);

    }

    /// <summary>
    /// Chooses the non-excluded player nearest the target point, with the point flattened to y 0
    /// while the player's own position keeps its height. The strict comparison keeps the earlier
    /// player in array order on ties, so two players both 3.0 away yield the first.
    /// </summary>
    public TeamGamePlaySelectReceivingPlayerResult FindClosestPlayerToTarget(BallTrajectoryInfo vrpBallPos)
    {
        float minDistance = float.MaxValue;
        PlayerScript PlayerSelected = null;
        Vector3 vrlBallCenter = vrpBallPos.Pr_Position;
        vrlBallCenter.y = 0;

        foreach (PlayerScript Player in Pr_Players)
        {
            if (Player == null)
                continue;

            if (IsPlayerOnExcludedList(Player))
                continue;

            float Dist = Mathf.Abs(Vector3.Distance(vrlBallCenter, Player.transform.position));

            if (Dist < minDistance)
            {
                PlayerSelected = Player;
                minDistance = Dist;
            }
        }

        TeamGamePlaySelectReceivingPlayerResult TaskResult = new TeamGamePlaySelectReceivingPlayerResult();
        TaskResult.Pr_BallTrajectory = vrpBallPos;
        TaskResult.Pr_Distance = minDistance;
        TaskResult.Pr_PlayerId = PlayerSelected.Pr_PlayerInfo.Pr_PlayerId;
        return TaskResult;

    }

    #endregion

}
/// <summary>
/// Outcome of the receiver search: the chosen player id, the distance and the trajectory point to
/// play.
/// </summary>
public class TeamGamePlaySelectReceivingPlayerResult
{
    public TeamGamePlaySelectReceivingPlayerResult()
    {
    }

    public long Pr_PlayerId
    {
        get;
        set;
    }

    public float Pr_Distance
    {
        get;
        set;
    }

    public BallTrajectoryInfo Pr_BallTrajectory
    {
        get;
        set;
    }
}

/// <summary>
/// Result of the distance search for one trajectory, holding per-player entries and the chosen best
/// player; the capacity of 50 only pre-sizes the list.
/// </summary>
public class TeamGamePlayTrajectoryDistanceInfo
{
    public TeamGamePlayTrajectoryDistanceInfo()
    {
        Pr_PlayersInfo              = new List<TeamGamePlayTrajectoryDistancePlayerInfo>(50);
    }

    public BallTrajectoryInfo Pr_Trajectory
    {
        get;
        set;
    }

    public List<TeamGamePlayTrajectoryDistancePlayerInfo> Pr_PlayersInfo
    {
        get;
        set;
    }

    public TeamGamePlayTrajectoryDistancePlayerInfo Pr_BestPlayer
    {
        get;
        set;
    }
}

public class TeamGamePlayTrajectoryDistancePlayerInfo
{

    public TeamGamePlayTrajectoryDistancePlayerInfo()
    {
    }

    public PlayerScript Pr_Player
    {
        get;
        set;
    }

    public float Pr_TimeToPosition
    {
        get;
        set;
    }

    public float Pr_DistanceOnGround
    {
        get;
        set;
    }

    public En_PlayerReceivePriority Pr_Priority
    {
        get;
        set;
    }

    // Informacja jak szybko zawodnik jest w momencie dotkniecia pileczki 
    public En_SelectRecivingPlayerTimePriority Pr_TimePriority
    {
        get;
        set;
    }

    public float Pr_TimeStrike
    {
        get;
        set;
    }

    /// <summary>
    /// Orders by receive priority so that an ascending sort puts BEST first: BEST against LOW
    /// compares 0 with 2 and returns a negative value.
    /// </summary>
    public static int CompareReceivingPriority(TeamGamePlayTrajectoryDistancePlayerInfo vrpFirst, TeamGamePlayTrajectoryDistancePlayerInfo vrpSecond)
    {
        return GetReceivingPriorityIndex(vrpFirst.Pr_Priority).CompareTo(GetReceivingPriorityIndex(vrpSecond.Pr_Priority));
    }

    /// <summary>
    /// Applies the same ordering to time priority: BEST, then NORMAL, then DONT_HAVE_TIME.
    /// </summary>
    public static int CompareTimePriority(TeamGamePlayTrajectoryDistancePlayerInfo vrpFirst, TeamGamePlayTrajectoryDistancePlayerInfo vrpSecond)
    {
        return GetTimePriorityIndex(vrpFirst.Pr_TimePriority).CompareTo(GetTimePriorityIndex(vrpSecond.Pr_TimePriority));
    }

    /// <summary>
    /// LOWEST and any unlisted value map to 3, so they sort last.
    /// </summary>
    private static int GetReceivingPriorityIndex(En_PlayerReceivePriority vrpPriority)
    {
        switch (vrpPriority)
        {
            case En_PlayerReceivePriority.BEST:
                return 0;
            case En_PlayerReceivePriority.MEDIUM:
                return 1;
            case En_PlayerReceivePriority.LOW:
                return 2;
            case En_PlayerReceivePriority.LOWEST:
            default:
                return 3;
        }
    }

    /// <summary>
    /// DONT_HAVE_TIME and any unlisted value map to 2, so they sort last.
    /// </summary>
    private static int GetTimePriorityIndex(En_SelectRecivingPlayerTimePriority vrpPriority)
    {
        switch (vrpPriority)
        {
            case En_SelectRecivingPlayerTimePriority.BEST:
                return 0;
            case En_SelectRecivingPlayerTimePriority.NORMAL:
                return 1;
            case En_SelectRecivingPlayerTimePriority.DONT_HAVE_TIME:
            default:
                return 2;
        }
    }
}
