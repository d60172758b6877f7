/*
 * Divides a team's 9 by 9 metre half of the arena into a grid of small square cells and rates how
 * much of each cell that team's players cover. ZoneController builds the grid once in OnInit,
 * using its team's side. Each SmallZone sums ZonesMath coverage over the contenders it is given,
 * and SmallZoneStruct does the same for raw float3 positions. While DrawHeatMap is set, Update
 * recomputes coverage and redraws the heat map every frame.
 */
using Core;
using Legacy.TeamsAndContenders;
using Unity.Mathematics;
using UnityEngine;

namespace ArenaZones
{
    public class SmallZone
    {
        public Vector3 Position { get; }
        public float PercentCovered { get; private set; }
        public readonly Vector2 Size;
        public ZoneType ZoneType;

        public SmallZone(Vector3 position, Vector2 size, ZoneType zoneType)
        {
            Position = position;
            Size = size;
            ZoneType = zoneType;
        }

        /// <summary>
        /// Adds up the score of every contender, so the total is not capped at 1 and rises as
        /// players crowd the cell. A null or empty array leaves it at 0.
        /// </summary>
        public void CalculateZoneCoverage(ContenderScript[] contenders)
        {
            PercentCovered = 0;
            if (contenders == null || contenders.Length == 0)
            {
                return;
            }

            foreach (var contender in contenders)
            {
                PercentCovered += ZonesMath.CalculatePlayerCoverageInZone(this, contender.transform.position,
                    contender.TeamScript.IsTeamUp);
            }
        }
    }

    /// <summary>
    /// Value-type twin of SmallZone for float3 data. PercentCovered changes in place, so call
    /// CalculateZoneCoverage on an array element or a local, not on a copy such as a foreach
    /// variable.
    /// </summary>
    public struct SmallZoneStruct
    {
        public float3 Position { get; }
        public float PercentCovered { get; private set; }
        internal readonly float2 Size;

        public SmallZoneStruct(float3 position, float2 size)
        {
            Position = position;
            Size = size;
            PercentCovered = 0f;
        }

        public void CalculateZoneCoverage(float3[] positions, bool isTeamUp)
        {
            PercentCovered = 0;
            if (positions == null || positions.Length == 0)
            {
                return;
            }

            foreach (var position in positions)
            {
                PercentCovered += ZonesMath.CalculatePlayerCoverageInZone(this, position,
                    isTeamUp);
            }
        }

        /// <summary>
        /// Same as the array overload, but it reads a NativeSlice, which cannot be null, so only
        /// the empty check remains.
        /// </summary>
        public void CalculateZoneCoverage(Unity.Collections.NativeSlice<float3> positions, bool isTeamUp)
        {
            PercentCovered = 0;
            if (positions.Length == 0)
            {
                return;
            }

            foreach (var position in positions)
            {
                PercentCovered += ZonesMath.CalculatePlayerCoverageInZone(this, position,
                    isTeamUp);
            }
        }
    }

    public class ZoneController : CoreBehaviour
    {
        [SerializeField] public int ZonesCountIn9Meters = 9;
        [SerializeField] public Renderer Renderer;
        [SerializeField] public bool DrawHeatMap;
        
        public TeamScript Team { get; private set; }
        public bool IsTeamUp { get; private set; }
        public SmallZone[] SmallZones;
        public Vector3 CornerFrontLeft { get; private set; }
        public Vector3 CornerFrontRight { get; private set; }
        public Vector3 CornerBackLeft { get; private set; }
        public Vector3 CornerBackRight { get; private set; }

        /// <summary>
        /// Must run before any coverage call, because CreateZones reads Team.IsTeamUp to place the
        /// rows.
        /// </summary>
        public void OnInit(TeamScript team)
        {
            Team = team;
            IsTeamUp = team.IsTeamUp;
            CreateZones();
        }

        private void CreateZones()
        {
            var thisZonePosition = transform.position;
            // The sign follows the controller's side of the arena. For a controller at x 0, z 5,
            // the front corners are (4.5,0,0) and (-4.5,0,0) and the back corners sit at z 9. At z
            // -5 the two x values swap and the back corners sit at z -9.
            float zoneLength = thisZonePosition.z > 0 ? 9 : -9;
            float zoneWidth = thisZonePosition.z > 0 ? 9 : -9;

            CornerFrontLeft = new Vector3(thisZonePosition.x + zoneWidth / 2, 0, 0);
            CornerFrontRight = new Vector3(CornerFrontLeft.x - zoneWidth, CornerFrontLeft.y, CornerFrontLeft.z);
            CornerBackLeft = new Vector3(CornerFrontLeft.x, CornerFrontLeft.y, CornerFrontLeft.z + zoneLength);
            CornerBackRight = new Vector3(CornerFrontRight.x, CornerFrontRight.y, CornerBackLeft.z);

            // Cell edge in metres. With the default 9 each cell is 1 m wide, and Size below stores
            // half of that, 0.5, on both axes.
            var zoneSize = 9f / ZonesCountIn9Meters;

            // The array must hold exactly count by count cells, so the loops below step by integer
            // row and column and derive the float positions from them.
            SmallZones = new SmallZone[ZonesCountIn9Meters * ZonesCountIn9Meters];

            var halfSizeOfZone = zoneSize / 2;

            var index = 0;

            var zStart = Team.IsTeamUp ? 9 : 0;

            var zStop = Team.IsTeamUp ? 0 : -9;

            // Rows step away from zStart, so the up team gets z 9 down to 1 and the other team z 0
            // down to -8. The index is row times count plus column, which PrepareHeatMap relies
            // on. With the default 9, index 10 is row 1, column 1, at (-3.5, 0, 8) for the up
            // team.
            for (var row = 0; row < ZonesCountIn9Meters; row++)
            {
                float z = zStart - row * zoneSize;
                for (var col = 0; col < ZonesCountIn9Meters; col++)
                {
                    var x = -4.5f + col * zoneSize;
                    var zoneType = ZoneType.Normal;

                    var size = new Vector2(halfSizeOfZone, halfSizeOfZone);
                    var position = new Vector3(x, 0, z);
                    SmallZones[index] = new SmallZone(position, size, zoneType);
                    index++;
                }
            }
        }

        /// <summary>
        /// Only runs while DrawHeatMap is on, and then refreshes both coverage and the heat map
        /// every frame.
        /// </summary>
        private void Update()
        {
            if (DrawHeatMap)
            {
                ZonesMath.CalculateZones(this);
                ZonesMath.PrepareHeatMap(this);
            }
        }
    }
}
