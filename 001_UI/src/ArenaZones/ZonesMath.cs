/*
 * Holds the geometry behind the arena zones: one player's coverage of a cell, the zone corners and
 * grid, the search for the least covered cells, and drawing coverage as a texture. CalculateZones
 * feeds every SmallZone with the team's current players. The free-zone searches call it first,
 * then sort cells by the refreshed PercentCovered. PrepareHeatMap turns the same array into a
 * coloured texture on the controller's renderer. The class and struct versions of the coverage
 * formula share their constants, so a change to one must be copied to the other.
 */
using System;
using System.Collections.Generic;
using Legacy.TeamsAndContenders;
using Unity.Mathematics;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ArenaZones
{
    internal static class ZonesMath
    {
        /// <summary>
        /// Scores one player's cover of one cell. A player in line with the cell along -z for the
        /// up team, or +z otherwise, with little sideways offset and within 4 m, gets a flat 0.5. A
        /// player beyond the cell's half diagonal plus 1.5 m gets 0. Anyone else gets a circle area
        /// that shrinks with distance, divided by the product of Size.
        /// </summary>
        internal static float CalculatePlayerCoverageInZone(this SmallZone zone, Vector3 playerPosition,
            bool isTeamUp)
        {
            var distance = Vector3.Distance(playerPosition, zone.Position);
            // With a Size of 0.5 by 0.5 this is sqrt(0.5)/2, about 0.354, so the cut-off distance
            // is about 1.854 m.
            var maxDistanceWhenZonesCoverInCircle =
                Mathf.Sqrt(Mathf.Pow(zone.Size.x, 2) + Mathf.Pow(zone.Size.y, 2)) / 2;
            var maxDistanceWhenPlayerCanCoverNeighbour = 1.5f;
            var zoneToPlayerVec = playerPosition - zone.Position;
            // Vector3.Normalize sets a near-zero vector to zero, so a player standing on the cell
            // centre skips the centre case and gets the full circle value.
            zoneToPlayerVec.Normalize();

            var maxZoneVerticalCoverUpTeam = -0.7f;
            var maxZoneVerticalCoverDownTeam = 0.7f;
            var maxZoneHorizontalCover = 0.3f;

            var zCondition = isTeamUp ? zoneToPlayerVec.z < maxZoneVerticalCoverUpTeam
                : zoneToPlayerVec.z > maxZoneVerticalCoverDownTeam;

            // The centre case is checked first, so it returns 0.5 even beyond the distance
            // cut-off, as long as the player is under 4 m away.
            if (Mathf.Abs(zoneToPlayerVec.x) < maxZoneHorizontalCover)
            {
                //center situation
                if (zCondition && distance < 4f)
                {
                    return 0.5f;
                }
            }

            if (distance > maxDistanceWhenZonesCoverInCircle + maxDistanceWhenPlayerCanCoverNeighbour)
            {
                return 0;
            }

            // Worked values for a Size of 0.5 by 0.5: at distance 0.354 the result is pi/4 times
            // 2.25 over 0.25, about 7.07. At 1.354 it is about 0.785, and it falls to 0 at the
            // cut-off. It grows above 7.07 when the player is closer than 0.354.
            var onePlayerPercentCover = Mathf.PI / 4 * Mathf.Pow(maxDistanceWhenPlayerCanCoverNeighbour -
                                                             (distance - maxDistanceWhenZonesCoverInCircle), 2f);
            float zoneArea = zone.Size.x * zone.Size.y;
            return onePlayerPercentCover / zoneArea;
        }

        /// <summary>
        /// Mirrors the class version using Unity.Mathematics types. The area term is computed as a
        /// double and cast back to float.
        /// </summary>
        internal static float CalculatePlayerCoverageInZone(this SmallZoneStruct zone, float3 playerPosition,
            bool isTeamUp)
        {
            var distance = math.distance(playerPosition, zone.Position);
            var maxDistanceWhenZonesCoverInCircle =
                math.sqrt(math.pow(zone.Size.x, 2) + math.pow(zone.Size.y, 2)) / 2;
            var maxDistanceWhenPlayerCanCoverNeighbour = 1.5f;
            var zoneToPlayerVec = math.normalize(playerPosition - zone.Position);
            var maxZoneVerticalCoverUpTeam = -0.7f;
            var maxZoneVerticalCoverDownTeam = 0.7f;
            var maxZoneHorizontalCover = 0.3f;

            var zCondition = isTeamUp ? zoneToPlayerVec.z < maxZoneVerticalCoverUpTeam
                : zoneToPlayerVec.z > maxZoneVerticalCoverDownTeam;

            if (math.abs(zoneToPlayerVec.x) < maxZoneHorizontalCover)
            {
                //center situation
                if (zCondition && distance < 4f)
                {
                    return 0.5f;
                }
            }

            if (distance > maxDistanceWhenZonesCoverInCircle + maxDistanceWhenPlayerCanCoverNeighbour)
            {
                return 0;
            }

            double onePlayerPercentCover = Mathf.PI / 4 * math.pow(maxDistanceWhenPlayerCanCoverNeighbour -
                                                             (distance - maxDistanceWhenZonesCoverInCircle), 2f);
            var zoneArea = zone.Size.x * zone.Size.y;
            return (float) (onePlayerPercentCover / zoneArea);
        }

        /// <summary>
        /// Recomputes the same four corners as ZoneController.CreateZones and returns them as
        /// columns in this order: front left, front right, back left, back right.
        /// </summary>
        internal static float3x4 GetZoneCorners(this ZoneController zone)
        {
            float zoneLength = zone.transform.position.z > 0 ? 9 : -9;
            float zoneWidth = zone.transform.position.z > 0 ? 9 : -9;

            float3 cornerFrontLeft = new float3(zone.transform.position.x + zoneWidth / 2, 0, 0);
            float3 cornerFrontRight = new float3(cornerFrontLeft.x - zoneWidth, cornerFrontLeft.y, cornerFrontLeft.z);
            float3 cornerBackLeft = new float3(cornerFrontLeft.x, cornerFrontLeft.y, cornerFrontLeft.z + zoneLength);
            float3 cornerBackRight = new float3(cornerFrontRight.x, cornerFrontRight.y, cornerBackLeft.z);

            return new float3x4(cornerFrontLeft, cornerFrontRight, cornerBackLeft, cornerBackRight);
        }

        /// <summary>
        /// Builds a fresh struct grid with the same cell size and row order as ZoneController. It
        /// steps z down from zStart while z stays above zStop, and x up from -4.5 while x stays
        /// below 4.5. With the default 9 this gives z 9 to 1 (or 0 to -8) and x -4.5 to 3.5.
        /// </summary>
        internal static SmallZoneStruct[] CreateZones(this ZoneController zone)
        {
            var zoneSize = 9f / zone.ZonesCountIn9Meters;

            var newZones = new SmallZoneStruct[zone.ZonesCountIn9Meters * zone.ZonesCountIn9Meters];

            var halfSizeOfZone = zoneSize / 2;

            var index = 0;

            var zStart = zone.IsTeamUp ? 9 : 0;

            var zStop = zone.IsTeamUp ? 0 : -9;

            for (float z = zStart; z > zStop; z -= zoneSize)
            {
                for (var x = -4.5f; x < 4.5; x += zoneSize)
                {
                    var position = new float3(x, 0, z);
                    var size = new float2(halfSizeOfZone, halfSizeOfZone);
                    newZones[index++] = new SmallZoneStruct(position, size);
                }
            }

            return newZones;
        }

        /// <summary>
        /// After refreshing coverage, returns every cell whose absolute z is greater than
        /// minZPosition, ordered from least to most covered. If the grid is empty it returns null
        /// and sets the index to -1.
        /// </summary>
        internal static List<SmallZone> FindFreeZonesAtDistance(this ZoneController zone, float minZPosition,
            out int lastFreeZoneIndex)
        {
            if (zone.SmallZones == null || zone.SmallZones.Length == 0)
            {
                lastFreeZoneIndex = -1;
                return null;
            }

            // Coverage is recomputed here so the sort reflects current player positions. With no
            // players, CalculateZones returns early and the previous values stay.
            zone.CalculateZones();

            var freeZones = new List<SmallZone>(200);
            for (var index = zone.SmallZones.Length - 1; index >= 0; index--)
            {
                var z = zone.SmallZones[index];
                if (Math.Abs(z.Position.z) > minZPosition)
                {
                    freeZones.Add(z);
                }
            }

            // Coverage is never negative, so after this ascending sort all uncovered cells come
            // first. List.Sort is not stable, so cells with equal coverage may come in any order.
            freeZones.Sort((x, y) => x.PercentCovered.CompareTo(y.PercentCovered));

            lastFreeZoneIndex = -1;
            // lastFreeZoneIndex ends as the number of near-zero cells minus one, which is the
            // index of the last uncovered cell in the sorted list. For coverages 0, 0 and 0.3 it
            // is 1, and it is -1 when no cell is free.
            foreach (var freeZone in freeZones)
            {
                if (Mathf.Approximately(0, freeZone.PercentCovered))
                {
                    lastFreeZoneIndex++;
                }
            }

            return freeZones;
        }
        
        /// <summary>
        /// Works like FindFreeZonesAtDistance, but keeps only cells whose absolute z lies strictly
        /// between minZPosition and maxZPosition, and skips null entries. For example, min 2 and
        /// max 6 keep the rows at absolute z 3, 4 and 5 on a 1 m grid.
        /// </summary>
        public static List<SmallZone> FindFreeZonesAtMaxDistance(this ZoneController zone, float maxZPosition, float minZPosition,
            out int lastFreeZoneIndex)
        {
            if (zone.SmallZones == null || zone.SmallZones.Length == 0)
            {
                lastFreeZoneIndex = -1;
                return null;
            }

            zone.CalculateZones();

            var freeZones = new List<SmallZone>(200);
            for (var index = zone.SmallZones.Length - 1; index >= 0; index--)
            {
                var smallZone = zone.SmallZones[index];
                if (smallZone != null)
                {
                    var zVal = Math.Abs(smallZone.Position.z);
                    if (zVal < maxZPosition && zVal > minZPosition)
                    {
                        freeZones.Add(smallZone);
                    }
                }
            }

            freeZones.Sort((x, y) => x.PercentCovered.CompareTo(y.PercentCovered));

            lastFreeZoneIndex = -1;
            foreach (var freeZone in freeZones)
            {
                if (Mathf.Approximately(0, freeZone.PercentCovered))
                {
                    lastFreeZoneIndex++;
                }
            }

            return freeZones;
        }

        /// <summary>
        /// Returns without touching any cell when there is no team, no players or no grid, so
        /// PercentCovered keeps its last values.
        /// </summary>
        public static void CalculateZones(this ZoneController controller)
        {
            if (controller.Team == null || controller.Team.CurrentlyPlayingPlayers == null ||
                controller.Team.CurrentlyPlayingPlayers.Length == 0)
            {
                return;
            }

            if (controller.SmallZones == null || controller.SmallZones.Length == 0)
            {
                return;
            }

            foreach (var zone in controller.SmallZones)
            {
                zone.CalculateZoneCoverage(controller.Team.CurrentlyPlayingPlayers);
            }

            if (controller.DrawHeatMap)
            {
                controller.Renderer.enabled = true;
                controller.PrepareHeatMap();
            }
        }

        /// <summary>
        /// Writes one pixel per cell into a count-by-count texture. Texture2D row 0 is at the
        /// bottom, so the loop fills pixel rows from the top down, and SmallZones row 0 (z 9 for
        /// the up team) appears at the top. The colour runs from green at 0 coverage to red at 1 or
        /// more, with alpha 0.4.
        /// </summary>
        internal static void PrepareHeatMap(this ZoneController zone)
        {
            Texture2D heatMap = new Texture2D(zone.ZonesCountIn9Meters, zone.ZonesCountIn9Meters);
            heatMap.name = "ZonesHeatMap";
            var zonesIndex = 0;
            for (var z = zone.ZonesCountIn9Meters - 1; z >= 0; z--)
            {
                for (var x = 0; x < zone.ZonesCountIn9Meters; x++)
                {
                    var percent = zone.SmallZones[zonesIndex].PercentCovered;
                    var color = Color.Lerp(Color.green, Color.red, Mathf.Clamp01(percent));
                    color.a = 0.4f;
                    heatMap.SetPixel(x, z, color);
                    zonesIndex++;
                }
            }

            heatMap.Apply();
            // A new texture is allocated on every call, and the previous heat map texture is
            // destroyed once replaced.
            var previousHeatMap = zone.Renderer.material.GetTexture("_MainTex");
            zone.Renderer.material.SetTexture("_MainTex", heatMap);
            // The old texture is destroyed only when it carries the heat map's name, which keeps
            // the material's starting texture alive.
            if (previousHeatMap != null && previousHeatMap.name == heatMap.name)
            {
                UnityEngine.Object.Destroy(previousHeatMap);
            }
        }
    }
}
