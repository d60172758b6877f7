/*
 * Serves as the abstract base for a team's court formation. Subclasses supply the position arrays
 * for each rally phase, the front-line or second-line split, and which playing slot holds each
 * match position. The base keeps these arrays in protected fields, filters
 * Team.CurrentlyPlayingPlayers into role-based lists, ranks players by role for each stage, and
 * builds random positions inside zones mirrored for the team's side of the court. Init must run
 * before any member that reads Team. Reset and ResetAttackAndDefend clear the stored arrays.
 * PositionBlockInfo pairs block contenders with a block position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Collections;
using TeamsAndContenders;
using TeamsAndContenders.Single;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public abstract class TeamPositionBase
    {
        /// <summary>
        /// Random zone positions are clamped to x in [-4.15, 4.15]; z is not clamped.
        /// </summary>
        public const float MAX_PLAYER_X_POS = 4.15f;
        protected TeamScript Team { get; private set; }

        /// <summary>
        /// Stored arrays are read directly by GetPlaymakerNextPosition and cleared by the Reset
        /// methods.
        /// </summary>
        protected Vector3[] PositionsDefendServe;
        protected Vector3[] PositionsAttack;
        protected Vector3[] PositionsServe;
        protected Vector3[] PositionsDefend;
        protected Vector3[] PositionsAfterOpponentServe;

        public bool WasServingTeam;
        /// <summary>
        /// Chooses which array GetPlaymakerNextPosition reads. In the shown code only
        /// ResetAttackAndDefend sets it, back to false.
        /// </summary>
        public bool WasReceivedServe { get; protected set; }

        public abstract TeamPosition GetTeamPositionSet();

        public abstract Vector3[] GetPositionsForTeamDefendServe();

        public abstract Vector3[] GetPositionsAfterOpponentServe();

        public abstract ArrowDrawType[] GetDrawTypeForTeamDefendServe();

        public abstract ArrowDrawType[] GetDrawTypeAfterOpponentServe();

        public abstract ContenderScript GetServingContender();

        public abstract Vector3[] GetPositionsDefend();

        public abstract int GetPositionLiberoShouldBe();

        public abstract Vector3[] GetPositionsAttack();

        public abstract Vector3[] GetPositionForServingTeam();

        /// <summary>
        /// Checks FL, FC, FR, BR, BC and BL in that order, and the first slot index that matches
        /// wins. An index matching none of them returns R1.
        /// </summary>
        public PositionInMatch GetPositionInMatchForPlayingPlayerIndex(int index)
        {
            if (index == GetIndexCurrentlyPlayingPlayerForPositionInMatch((PositionInMatch.FL)))
            {
                return PositionInMatch.FL;
            }

            if (index == GetIndexCurrentlyPlayingPlayerForPositionInMatch((PositionInMatch.FC)))
            {
                return PositionInMatch.FC;
            }

            if (index == GetIndexCurrentlyPlayingPlayerForPositionInMatch((PositionInMatch.FR)))
            {
                return PositionInMatch.FR;
            }

            if (index == GetIndexCurrentlyPlayingPlayerForPositionInMatch((PositionInMatch.BR)))
            {
                return PositionInMatch.BR;
            }

            if (index == GetIndexCurrentlyPlayingPlayerForPositionInMatch((PositionInMatch.BC)))
            {
                return PositionInMatch.BC;
            }

            if (index == GetIndexCurrentlyPlayingPlayerForPositionInMatch((PositionInMatch.BL)))
            {
                return PositionInMatch.BL;
            }

            return PositionInMatch.R1;
        }

        /// <summary>
        /// Skips empty slots, second-line players, anyone on the excluded list, and liberos when
        /// excludeLibero is true.
        /// </summary>
        public List<ContenderScript> GetFrontContenders(List<ContenderScript> excludedContenders = null, bool excludeLibero = true)
        {
            List<ContenderScript> newContenedrs = new List<ContenderScript>(6);
            for (int i = 0; i < Team.CurrentlyPlayingPlayers.Length; i++)
            {
                var c = Team.CurrentlyPlayingPlayers[i];
                if (c == null)
                {
                    continue;
                }

                if (IsPlayerFromSecondLine(c))
                {
                    continue;
                }
                if (ContendersUtils.IsPlayerOnExcludedList(c, excludedContenders)) continue;
                if (c.ContenderInfo.Info.Position == ContenderPositionName.LIBERO && excludeLibero) continue;
                newContenedrs.Add(c);
            }

            return newContenedrs;
        }

        /// <summary>
        /// Unlike GetFrontContenders, nothing is excluded here, not even liberos.
        /// </summary>
        public List<ContenderScript> GetContendersFromSecondLine()
        {
            List<ContenderScript> newContenedrs = new List<ContenderScript>();
            for (int i = 0; i < Team.CurrentlyPlayingPlayers.Length; i++)
            {
                var c = Team.CurrentlyPlayingPlayers[i];
                if (c == null)
                {
                    continue;
                }

                if (!IsPlayerFromSecondLine(c))
                {
                    continue;
                }

                newContenedrs.Add(c);
            }

            return newContenedrs;
        }

        /// <summary>
        /// The getter's return value is discarded and the field is read instead, so the subclass
        /// must store its result there. Index 1 needs at least two entries.
        /// </summary>
        public Vector3 GetPlaymakerNextPosition()
        {
            if (WasReceivedServe)
            {
                GetPositionsAfterOpponentServe();
                return PositionsAfterOpponentServe[1];
            }
            else
            {
                GetPositionsAttack();
                return PositionsAttack[1];
            }
        }

        public abstract bool IsPlayerFromSecondLine(ContenderScript contender);

        public abstract int GetIndexCurrentlyPlayingPlayerForPositionInMatch(PositionInMatch position);

        public abstract int[] GetPositionIndexFrontPlayers();
        public abstract int[] GetPositionIndexSecondLinePlayers();

        public void Init(TeamScript team)
        {
            this.Team = team;
        }
        /// <summary>
        /// Clears only the attack and defend arrays and the received-serve flag; the serve arrays
        /// are kept.
        /// </summary>
        public void ResetAttackAndDefend()
        {
            this.PositionsAttack = null;
            this.PositionsDefend = null;
            WasReceivedServe = false;
        }

        public void Reset()
        {
            ResetAttackAndDefend();
            PositionsDefendServe = null;
            PositionsServe = null;
            PositionsAfterOpponentServe = null;
        }

        public Rect CreateCenterOfZoneInPosition(Vector2 vector, float width = 3f, float height = 3f)
        {
            return CreateCenterOfZoneInPosition(vector.x, vector.y, width, height);
        }

        /// <summary>
        /// Team up negates x and the other side negates y. With cx=2 and cy=3, the center becomes
        /// (-2,3) for team up and (2,-3) otherwise. Width and height are assigned before center, so
        /// the default rect spans center ±1.5.
        /// </summary>
        public Rect CreateCenterOfZoneInPosition(float cx, float cy, float width = 3f, float height = 3f)
        {
            var rect = new Rect
            {
                width = width,
                height = height,
                center = Team.IsTeamUp ? new Vector2(-cx, cy) : new Vector2(cx, -cy)
            };
            return rect;
        }

        /// <summary>
        /// Defend ranks libero Best, setter Lowest, hitter Medium, others Low. Pass ranks setter
        /// Best, libero and hitter Medium, others Low. Every other stage, including Strike, ranks
        /// libero Lowest, setter Low, hitter Medium, others Best.
        /// </summary>
        public ContenderReceivePriority GetPriorityForPlayer(ContenderScript contender, ContenderStageType stage)
        {
            ContenderPositionName position = contender.ContenderInfo.Info.Position;
            if (stage == ContenderStageType.Defend)
            {
                switch (position)
                {
                    case ContenderPositionName.LIBERO:
                        return ContenderReceivePriority.Best;
                    case ContenderPositionName.SETTER:
                        return ContenderReceivePriority.Lowest;
                    case ContenderPositionName.HITTER:
                        return ContenderReceivePriority.Medium;
                    default:
                        return ContenderReceivePriority.Low;
                }
            }
            if (stage == ContenderStageType.Pass)
            {
                switch (position)
                {
                    case ContenderPositionName.SETTER:
                        return ContenderReceivePriority.Best;
                    case ContenderPositionName.LIBERO:
                        return ContenderReceivePriority.Medium;
                    case ContenderPositionName.HITTER:
                        return ContenderReceivePriority.Medium;
                    default:
                        return ContenderReceivePriority.Low;
                }
            }

            switch (position)
            {
                case ContenderPositionName.LIBERO:
                    return ContenderReceivePriority.Lowest;
                case ContenderPositionName.SETTER:
                    return ContenderReceivePriority.Low;
                case ContenderPositionName.HITTER:
                    return ContenderReceivePriority.Medium;
                default:
                    return ContenderReceivePriority.Best;
            }
        }

        /// <summary>
        /// Keeps only players ranked Medium or Low for Strike, which are hitters and setters;
        /// liberos and other roles drop out. When vrpOnlySecondLine is true, players from the
        /// second line are skipped.
        /// </summary>
        public List<ContenderScript> GetPlayersForAttack(ContenderScript[] vrpPlayers, ContenderScript vrpExcluded, bool vrpOnlySecondLine = false)
        {
            List<ContenderScript> contenders = new List<ContenderScript>(6);
            for (int i = 0; i < vrpPlayers.Length; i++)
            {
                var c = vrpPlayers[i];

                if (c == null) continue;

                if (c == vrpExcluded) continue;

                if (vrpOnlySecondLine && IsPlayerFromSecondLine(c))
                {
                    continue;
                }

                ContenderReceivePriority priority = GetPriorityForPlayer(c, ContenderStageType.Strike);
                if (priority == ContenderReceivePriority.Medium || priority == ContenderReceivePriority.Low)
                {
                    contenders.Add(c);
                }
            }

            return contenders;
        }

        /// <summary>
        /// For team up, x is drawn from [cx-0.25, cx+1.75] and z is set to zone.yMax. For the other
        /// side, x comes from [cx-1.75, cx+0.25] and z is zone.yMin.
        /// </summary>
        protected Vector3 CreateServingPositionRandom(Rect zone)
        {
            float minZ = Team.IsTeamUp ? zone.center.y - 0.5f : zone.center.y + 0.5f;
            float maxZ = Team.IsTeamUp ? zone.center.y + 1.5f : zone.center.y - 1.5f;

            float minX = Team.IsTeamUp ? zone.center.x - 0.25f : zone.center.x - 1.75f;
            float maxX = Team.IsTeamUp ? zone.center.x + 1.75f : zone.center.x + 0.25f;

            var pos = RandomPosition(minX, maxX, minZ, maxZ);
            pos.z = Team.IsTeamUp ? zone.yMax : zone.yMin;
            return pos;
        }

        /// <summary>
        /// Produces one random point per zone, in the same order as the zones passed in.
        /// </summary>
        public Vector3[] CreatePositionsFromZones(Rect[] zones)
        {
            Vector3[] vectors = new Vector3[zones.Length];
            for (int i = 0; i < zones.Length; i++)
            {
                vectors[i] = RandomPositionInZone(zones[i]);
            }
            return vectors;
        }

        public List<ContenderScript> GetPlayersWithPosition(ContenderPositionName position)
        {
            List<ContenderScript> contenders = new List<ContenderScript>(6);
            foreach (var c in Team.CurrentlyPlayingPlayers)
            {
                if (c == null) continue;
                if (c.ContenderInfo.Info.Position == position)
                {
                    contenders.Add(c);
                }
            }

            return contenders;
        }

        public virtual bool HasTwoMiddlePlayers()
        {
            // Empty playing slots are skipped by GetCurrentPositionNames, as in the other loops.
            return GetCurrentPositionNames().Count(x => x == ContenderPositionName.MIDDLE) >= 2;
        }

        /// <summary>
        /// Lists role names in slot order, skipping empty slots.
        /// </summary>
        public List<ContenderPositionName> GetCurrentPositionNames()
        {
            List<ContenderPositionName> contenders = new List<ContenderPositionName>(6);
            foreach (var c in Team.CurrentlyPlayingPlayers)
            {
                if (c == null) continue;
                contenders.Add(c.ContenderInfo.Info.Position);
            }

            return contenders;
        }


        /// <summary>
        /// Each pair of bounds is sorted before drawing, so reversed limits from mirrored zones
        /// still work. The y bounds feed z, and y itself is always 0.
        /// </summary>
        private Vector3 RandomPosition(float minX, float maxX, float minY, float maxY)
        {
            float randomX = CollectionsExtension.Random.Range(Mathf.Min(minX, maxX), Mathf.Max(maxX, minX));
            float randomZ = CollectionsExtension.Random.Range(Mathf.Min(minY, maxY), Mathf.Max(maxY, minY));

            return new Vector3(randomX, 0f, randomZ);
        }

        /// <summary>
        /// Draws within ±10% of the zone's size around its center. For a 3x3 zone centred at
        /// (4,-2), x falls in [3.7, 4.3] before clamping to 4.15, and z falls in [-2.3, -1.7].
        /// </summary>
        private Vector3 RandomPositionInZone(Rect zone)
        {
            float zoneOffset = zone.width * 0.1f;
            float zoneOffsetY = zone.height * 0.1f;
            float randomX = CollectionsExtension.Random.Range(zone.center.x - zoneOffset, zone.center.x + zoneOffset);
            float randomZ = CollectionsExtension.Random.Range(zone.center.y - zoneOffsetY, zone.center.y + zoneOffsetY);

            randomX = Mathf.Max(-MAX_PLAYER_X_POS, randomX);
            randomX = Mathf.Min(MAX_PLAYER_X_POS, randomX);
            return new Vector3(randomX, 0f, randomZ);
        }
    }

    /// <summary>
    /// Pairs the contenders in a block with the block's court position.
    /// </summary>
    public class PositionBlockInfo
    {
        public List<ContenderScript> ContendersInBlock;
        public Vector2 BlockPosition;

        public PositionBlockInfo(List<ContenderScript> contendersInBlock, Vector2 blockPosition)
        {
            // Stores the caller's list reference, so later changes to that list show through here.
            ContendersInBlock = contendersInBlock;
            BlockPosition = blockPosition;
        }
    }
}
