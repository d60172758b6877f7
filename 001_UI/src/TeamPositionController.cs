using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Attributes;
using Legacy.TeamsAndContenders;
using Match.InGameEvents;
using Saveable;
using TeamsAndContenders;
using UnityEngine;

/// <summary>
/// Keeps a team's rotation (six position sets, one current) and moves the team's players: to the
/// positions of the current set, to attacking positions, and into a block with its cover when the
/// opponent's playmaker picks a striker. The rotation state lives in the saved team info.
/// </summary>
public class TeamPositionController : CoreBehaviour
{
    private const int POSITION_SETS_COUNT = 6;

    private TeamPositionBase[] _positionSets;
    private TeamPositionBlock _positionBlock;
    private TeamPositionBlockCover _positionBlockCover;

    public TeamScript Team { get; private set; }

    public TeamPositionControllerInfo PositionInfo => Team.TeamInfo.PositionInfo;

    public TeamPositionBase CurrentPositionSet => _positionSets[PositionInfo.CurrentPositionIndex];

    /// <summary>
    /// The block formed on the target the opponent aims at; null when there is none.
    /// </summary>
    public PositionBlockInfo PositionBlock { get; private set; }

    /// <summary>
    /// The block formed on the opponent's feint target; null when there is none.
    /// </summary>
    public PositionBlockInfo PositionBlockImitated { get; private set; }

    public void OnInit(TeamScript team)
    {
        Team = team;
        _positionSets = new TeamPositionBase[]
        {
            new TeamPositionP1(), new TeamPositionP2(), new TeamPositionP3(),
            new TeamPositionP4(), new TeamPositionP5(), new TeamPositionP6()
        };
        foreach (TeamPositionBase positionSet in _positionSets)
        {
            positionSet.Init(team);
        }

        _positionBlock = new TeamPositionBlock(team, this);
        _positionBlockCover = new TeamPositionBlockCover(team, this);
    }

    /// <summary>
    /// The set the team takes at its next rotation.
    /// </summary>
    public TeamPositionBase GetNextPosition()
    {
        return _positionSets[(PositionInfo.CurrentPositionIndex + 1) % POSITION_SETS_COUNT];
    }

    /// <summary>
    /// Players on court, by slot, to the positions of the same index.
    /// </summary>
    public void MovePlayersToPositions(Vector3[] positions)
    {
        for (int i = 0; i < Team.CurrentlyPlayingPlayers.Length && i < positions.Length; i++)
        {
            ContenderScript contender = Team.CurrentlyPlayingPlayers[i];
            if (contender != null)
            {
                contender.Movement.MoveContenderToPosition(positions[i], ContenderMovementType.Normal);
            }
        }
    }

    /// <summary>
    /// Moves each given contender to the position of the same index, at block speed.
    /// </summary>
    public void MovePlayersToPositions(List<ContenderScript> contenders, Vector3[] positions)
    {
        for (int i = 0; i < contenders.Count; i++)
        {
            contenders[i].Movement.MoveContenderToPosition(positions[i], ContenderMovementType.Block);
        }
    }

    /// <summary>
    /// As MovePlayersToPositions, but a contender still running to an earlier target sets off only
    /// after the delay.
    /// </summary>
    public void MovePlayersToPositionsDelayIfInMovement(List<ContenderScript> contenders, Vector3[] positions, float delay)
    {
        for (int i = 0; i < contenders.Count; i++)
        {
            ContenderMovement movement = contenders[i].Movement;
            if (movement.IsMovement)
            {
                movement.MoveContenderToPositionDelayed(positions[i], delay, ContenderMovementType.Block);
            }
            else
            {
                movement.MoveContenderToPosition(positions[i], ContenderMovementType.Block);
            }
        }
    }

    /// <summary>
    /// A new list, ordered by x on the court.
    /// </summary>
    public List<ContenderScript> SortPlayersFromLeftToRight(List<ContenderScript> contenders)
    {
        return contenders.OrderBy(c => c.transform.position.x).ToList();
    }

    public void MovePlayerToAttackingPosition(ContenderScript contender, bool lookAtNet)
    {
        int index = Array.IndexOf(Team.CurrentlyPlayingPlayers, contender);
        if (index < 0)
        {
            return;
        }

        contender.Movement.MoveContenderToPosition(GetAttackingPositions()[index], ContenderMovementType.Normal, false,
            lookAtNet);
    }

    /// <summary>
    /// Every player on court goes to his attacking position, except the contenders named in either
    /// list (those already playing the ball).
    /// </summary>
    public void MovePlayersToAttackingPositions(ContenderScript[] contendersWithBall, ContenderScript[] contendersToReceiveBall)
    {
        Vector3[] positions = GetAttackingPositions();
        for (int i = 0; i < Team.CurrentlyPlayingPlayers.Length; i++)
        {
            ContenderScript contender = Team.CurrentlyPlayingPlayers[i];
            if (contender == null || contendersWithBall.Contains(contender) || contendersToReceiveBall.Contains(contender))
            {
                continue;
            }

            contender.Movement.MoveContenderToPosition(positions[i], ContenderMovementType.Normal, false, true);
        }
    }

    private Vector3[] GetAttackingPositions()
    {
        return CurrentPositionSet.WasReceivedServe
            ? CurrentPositionSet.GetPositionsAfterOpponentServe()
            : CurrentPositionSet.GetPositionsAttack();
    }

    /// <summary>
    /// The rally is over: the set just played forgets its drawn positions, and a team that wins
    /// the point on the other team's serve rotates once. The flag, kept in the save, stops a point
    /// published again after a reload from rotating twice.
    /// </summary>
    [CoreRegisterEventHandler(typeof(TeamScoredPointEvent))]
    private void OnTeamScoredPointEvent(object sender, EventArgs arg)
    {
        var pointsInfo = (arg as TeamScoredPointEvent).GameRulesPoints.PointsInfo;
        _positionBlock.ClearSwipe();
        ClearBlock();
        CurrentPositionSet.Reset();

        if (pointsInfo.LastScoredPointTeamId == Team.TeamId && pointsInfo.LastServingTeamId != Team.TeamId &&
            !PositionInfo.AlreadyChangedPositions)
        {
            PositionInfo.CurrentPositionIndex = (PositionInfo.CurrentPositionIndex + 1) % POSITION_SETS_COUNT;
            PositionInfo.CurrentPosition = CurrentPositionSet.GetTeamPositionSet();
            PositionInfo.AlreadyChangedPositions = true;
        }
    }

    /// <summary>
    /// The serving team of the new rally is known now, so the rotation flag is no longer needed.
    /// </summary>
    [CoreRegisterEventHandler(typeof(GameServingPreparePositionsEvent))]
    private void OnGameServingPreparePositionsEvent(object sender, EventArgs arg)
    {
        PositionInfo.AlreadyChangedPositions = false;
    }

    [CoreRegisterEventHandler(typeof(SwipeEvent))]
    private void OnSwipeEvent(object sender, EventArgs arg)
    {
        _positionBlock.OnSwipe();
    }

    /// <summary>
    /// When the opponent's playmaker picks a striker, the front row forms a block (two when the
    /// set was a feint) and the rest cover it. A team that picks its own striker forgets its swipe,
    /// which was meant for the opponent.
    /// </summary>
    [CoreRegisterEventHandler(typeof(TeamStrikerSelectedEvent))]
    private void OnTeamStrikerSelectedEvent(object sender, EventArgs arg)
    {
        TeamStrikeSelectedInfo strikeInfo = (arg as TeamStrikerSelectedEvent).StrikeSelectedInfo;
        if (strikeInfo.Team == Team)
        {
            _positionBlock.ClearSwipe();
            return;
        }

        PositionBlockInfo[] blocks = _positionBlock.OnOpponentPlaymakerPlayedBallWithPossibleSwipe(strikeInfo);
        PositionBlock = blocks[0];
        PositionBlockImitated = blocks[1];
        if (PositionBlock == null && PositionBlockImitated == null)
        {
            return;
        }

        _positionBlockCover.CoverBlock(PositionBlock, PositionBlockCoverType.DEBUG_NONE, PositionBlockImitated);
        Publish(new TeamBlockSetEvent(this));
    }

    /// <summary>
    /// The block ends once this team plays the ball.
    /// </summary>
    [CoreRegisterEventHandler(typeof(ContenderTouchBallEvent))]
    private void OnContenderTouchBallEvent(object sender, EventArgs arg)
    {
        if ((arg as ContenderTouchBallEvent).Contender?.TeamScript == Team)
        {
            ClearBlock();
        }
    }

    private void ClearBlock()
    {
        if (PositionBlock == null && PositionBlockImitated == null)
        {
            return;
        }

        PositionBlock = null;
        PositionBlockImitated = null;
        Publish(new TeamBlockClearedEvent(this));
    }
}
