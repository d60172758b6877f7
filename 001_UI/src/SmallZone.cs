/*
 * Estimates how much of a rectangular patch of court a set of players covers.
 * CalculateZoneCoverage resets the value and then adds each player's share from
 * CalculatePlayerCoverageInZone. The result is therefore a sum over players rather than a bounded
 * percentage, and it can exceed 1.
 */
using UnityEngine;
public class SmallZone
{
    public SmallZone(Vector3 vrpPosition, Vector2 vrpSize, En_ZoneType vrpType)
    {
        Pr_Position                         = vrpPosition;
        Pr_Size                             = vrpSize;
        Pr_ZoneType                         = vrpType;
    }

    public En_ZoneType Pr_ZoneType
    {
        get;
        set;
    }

    public Vector2 Pr_Size
    {
        get;
        set;
    }

    public Vector3 Pr_Position
    {
        get;
        set;
    }

    public float Pr_PercentCovered
    {
        get;
        internal set;
    }

    public void CalculateZoneCoverage(PlayerScript[] vrpPlayers)
    {
        // The reset comes first, so a null or empty player array leaves coverage at 0 rather than
        // at the previous value.
        Pr_PercentCovered                           = 0f;

        if (vrpPlayers == null || vrpPlayers.Length == 0)
        {
            return;
        }

        for (int i = 0; i < vrpPlayers.Length; i++)
        {
            var p                                   = vrpPlayers[i];
            var val                                 = CalculatePlayerCoverageInZone(p);
            Pr_PercentCovered                       += val;
        }
    }

    private float CalculatePlayerCoverageInZone(PlayerScript vrpPlayer)
    {
        if (vrpPlayer == null)
        {
            return 0f;
        }

        float distance = Vector3.Distance(vrpPlayer.transform.position, Pr_Position);
        // The zone radius is half the rectangle's diagonal; for example, a 1×1 zone gets √2/2 ≈
        // 0.707.
        float zoneRadius                            = Mathf.Sqrt(Mathf.Pow(this.Pr_Size.x, 2) + Mathf.Pow(this.Pr_Size.y, 2)) / 2.0f;

        float playerRadius                          = 1.50f;
        var dir                                     = (vrpPlayer.transform.position - this.Pr_Position);
        dir.Normalize();
        // In the special case below, a player whose team isn't up needs a direction z above 0.70,
        // and a player whose team is up needs z below −0.70.
        float blockDir                              = (vrpPlayer.Pr_TeamScript.IsTeamUp == false) ? 0.70f : -0.70f;

        //Method implements some hacks when player position is near to net.... ugh...
        if (Mathf.Abs(dir.x) < 0.30f)
        {
            // This applies only when the direction runs almost purely along z (|x| under 0.30) and
            // the player is under 4 units away. Such a player counts a fixed 0.50, whatever the
            // zone's size.
            if (((vrpPlayer.Pr_TeamScript.IsTeamUp == false) ? (dir.z > blockDir) : (dir.z < blockDir)) && (distance < 4f))
            {
                return 0.50f;
            }
        }
        
        // Beyond the zone radius plus the 1.5 player radius, there is no overlap.
        if (distance > (zoneRadius + playerRadius))
        {
            //consider player outside zone if he's too far.
            return 0f;
        }

        //approximate by using parts of circles ignoring intersections of players.
        float circleSector                          = (Mathf.PI / 4.0f) * Mathf.Pow(playerRadius - (distance - zoneRadius), 2);
        float zoneArea                              = this.Pr_Size.x * this.Pr_Size.y;
         
        // Example with a 1×1 zone and a player 1.0 away: 1.5 − (1.0 − 0.707) = 1.207; squared ≈
        // 1.457; times π/4 ≈ 1.144; divided by an area of 1 gives 1.144.
        return circleSector / zoneArea;
    }
}
