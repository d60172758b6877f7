/*
 * Splits one team's half of the court into a square grid of SmallZone cells and scores how much of
 * each cell that team's players cover. It answers queries for the least-covered cells within given
 * z bands. OnInit stores the team and builds the grid and corner points. Each Find call recomputes
 * coverage from the team's current players before filtering and sorting. An optional heat map
 * redraws the scores every frame onto the renderer's texture. Separate helpers build six-rectangle
 * layouts in the x/z plane from the stored corners.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Class divide arena to sub zones.
/// </summary>
public class ZoneController : MonoBehaviour, I_Team 
{
    #region Editor Methods
    public MeshRenderer Render;
    /// <summary>
    /// Number of cells per side; 9 gives 81 cells, each 1 unit wide.
    /// </summary>
    public int ZonesCountIn9Meters              = 9;
    #endregion

    #region Private
    private SmallZone[] vrcZones;
    /// <summary>
    /// When true, Update recomputes coverage every frame, and CalculateZones also enables the
    /// renderer.
    /// </summary>
    public bool DrawHeatMap                     = false;
    private Texture2D vrcHeatTexture;
    #endregion

    #region Properties

    public TeamScript Pr_Team     
    {
        get;
        internal set;
    }

    public Vector3 Pr_CornerFrontLeft 
    {
        get; internal set;
    }

    public Vector3 Pr_CornerFrontRight
    {
        get; internal set;
    }

    public Vector3 Pr_CornerBackLeft
    {
        get; internal set;
    }

    public Vector3 Pr_CornerBackRight 
    {
        get; internal set;
    }

    #endregion

    #region Methods

    public void OnInit(TeamScript vrpTeam)
    {
        Pr_Team                     = vrpTeam;        
        // Until this runs, vrcZones is null and both Find methods return null with index −1.
        CreateZones();
    }

    private void CreateZones()
    {
        var pos                     = transform.position;
        //zone are 9x9, arena 18x9 - 
        float input                 = (pos.z > 0) ? 9 : -9;
        float output                = (pos.z > 0) ? 9 : -9;

        // For an object at z above 0 and x 0, the corners are front-left (4.5,0,0), front-right
        // (−4.5,0,0), back-left (4.5,0,9) and back-right (−4.5,0,9). The other half mirrors x and
        // z.
        Vector3 fRT                 = new Vector3(pos.x + (input / 2f), 0, 0);
        Vector3 fRB                 = new Vector3(fRT.x - input, fRT.y, fRT.z);
        Vector3 bRT                 = new Vector3(fRT.x, fRT.y, fRT.z + output);
        Vector3 bRB                 = new Vector3(fRB.x, fRB.y, bRT.z);

        Pr_CornerFrontLeft          = fRT;
        Pr_CornerFrontRight         = fRB;
        Pr_CornerBackLeft           = bRT;
        Pr_CornerBackRight          = bRB;

        // Example with 9 cells: dim is 1, and each cell's stored size is half of that, 0.5 × 0.5.
        float dim                   = 9.0f / ((float)(ZonesCountIn9Meters));
        vrcZones                    = new SmallZone[ZonesCountIn9Meters * ZonesCountIn9Meters];

        float d                     = dim / 2f;
        int counter                 = 0;

        // Rows follow the team's up flag, not this object's z. An up team gets rows at z 9, 8 … 1,
        // and another team gets rows at 0, −1 … −8. For dim 1, columns sit at x −4.5, −3.5 … 3.5.
        int beg                     = (Pr_Team.IsTeamUp == true) ? 9 : 0;
        int end                     = (Pr_Team.IsTeamUp == true) ? 0 : -9;

        // Rows run from the back line toward the net; integer counters give exactly
        // ZonesCountIn9Meters rows and columns, filling the array.
        for (int r = 0; r < ZonesCountIn9Meters; r++)
        {
            float j = beg - r * dim;
            for (int c = 0; c < ZonesCountIn9Meters; c++)
            {
                float i = -4.5f + c * dim;
                En_ZoneType type    = En_ZoneType.NORMAL;
                Vector2 size        = new Vector2(d, d);
                Vector3 p           = Vector3.zero;

                p                   = new Vector3(i, 0, j);                
                vrcZones[counter]   = new SmallZone(p, size, type);                

                counter++;
            }
        }
    }

    /// <summary>
    /// Coverage is recomputed first, so the result reflects the players' current positions.
    /// </summary>
    public List<SmallZone> FindFreeZonesAtDistance(float vrpMinZPosition, out int vrpLastFreeZoneIndex)
    {
        if (vrcZones == null || vrcZones.Length == 0)
        {
            vrpLastFreeZoneIndex        = -1;
            return null;
        }

        CalculateZones(Pr_Team);

        var zonesOfInterest             = new List<SmallZone>(200);

        int L                           = vrcZones.Length;

		for (int i = L - 1; i >= 0; i--)
        {
            SmallZone sZ                = vrcZones[i];

            if (sZ == null)
            {
                continue;
            }

            // Keeps cells strictly farther than the given |z|; with 3.25 and dim 1, that is rows
            // at |z| 4 and beyond.
            if (Mathf.Abs(sZ.Pr_Position.z) > vrpMinZPosition)
            {
                zonesOfInterest.Add(sZ);
            }
        }

        // SmallZone coverage here is never negative, so ascending order puts the zero-coverage
        // cells first.
        zonesOfInterest.Sort((x, y) => x.Pr_PercentCovered.CompareTo(y.Pr_PercentCovered));

        // Ends as the number of free cells minus one, which is the index of the last free cell, or
        // −1 when none is free.
        vrpLastFreeZoneIndex        = -1;
        foreach (var z in zonesOfInterest)
        {
            if (Mathf.Approximately(0f, z.Pr_PercentCovered))
            {
                vrpLastFreeZoneIndex++;
            }
        }

        return zonesOfInterest;
    }


    public List<SmallZone> FindFreeZonesAtMaxDistance(float vrpMaxZPosition, float vrpMinZPosition, out int vrpLastFreeZoneIndex)
    {
        if (vrcZones == null || vrcZones.Length == 0)
        {
            vrpLastFreeZoneIndex        = -1;
            return null;
        }

        CalculateZones(this.Pr_Team);

        var zonesOfInterest             = new List<SmallZone>(200);

        int L                           = vrcZones.Length;

        for (int i = L - 1; i >= 0; i--)
        {
            SmallZone sZ                = vrcZones[i];

            if (sZ == null)
            {
                continue;
            }
            var distFromZ               = Mathf.Abs(sZ.Pr_Position.z);
            // Both bounds are exclusive.
            if (distFromZ < vrpMaxZPosition && distFromZ > vrpMinZPosition)
            {
                zonesOfInterest.Add(sZ);
            }
        }

        zonesOfInterest.Sort((x, y) => x.Pr_PercentCovered.CompareTo(y.Pr_PercentCovered));

        vrpLastFreeZoneIndex        = -1;
        foreach (var z in zonesOfInterest)
        {
            if (Mathf.Approximately(0f, z.Pr_PercentCovered))
            {
                vrpLastFreeZoneIndex++;
            }
        }

        return zonesOfInterest;
    }

    public void CalculateZones(TeamScript vrpTeam)
    {
        // Each early return leaves the cells' previous coverage values unchanged.
        if (vrpTeam == null)
        {
            return;
        }

        if (vrpTeam.Pr_CurrentlyPlayingPlayers == null || vrpTeam.Pr_CurrentlyPlayingPlayers.Length == 0)
        {
            return;
        }

        if (vrcZones == null || vrcZones.Length == 0)
        {
            return;
        }        
        
        for (int j = 0; j < vrcZones.Length; j++)
        {
            var zone = vrcZones[j];
            // Each zone resets its own value before summing, so no separate clearing pass is
            // needed.
            zone.CalculateZoneCoverage(vrpTeam.Pr_CurrentlyPlayingPlayers);
        }

        if (DrawHeatMap == true)
        {
            Render.enabled              = true;
            PrepareHeatMap();
        }
    }

    void Update()
    {
        // Recomputes and redraws every frame while enabled, independently of the Find calls.
        if (DrawHeatMap == true)
        {
            CalculateZones(this.Pr_Team);
            PrepareHeatMap();
        }
    }

    void PrepareHeatMap()
    {
        // The texture is reused between calls and rebuilt only when the zone count changes.
        if (this.vrcHeatTexture == null || this.vrcHeatTexture.width != ZonesCountIn9Meters || this.vrcHeatTexture.height != ZonesCountIn9Meters)
        {
            if (this.vrcHeatTexture != null)
            {
                Destroy(this.vrcHeatTexture);
            }
            this.vrcHeatTexture     = new Texture2D(ZonesCountIn9Meters, ZonesCountIn9Meters);
        }
        int k                       = 0;

        // k walks the cells in creation order while j counts down, so the first row created lands
        // in the texture's top row, with columns running left to right.
        for (int j = ZonesCountIn9Meters - 1; j >= 0; j--)
        {
            for (int i = 0; i < ZonesCountIn9Meters; i++)
            {
                var val                 = vrcZones[k].Pr_PercentCovered;
                // Coverage 0 is green and 1 is red, drawn at 40% alpha. Sums above 1 clamp to red.
                var col                 = Color.Lerp(Color.green, Color.red, Mathf.Clamp01(val));
                col.a                   = 0.40f;
                vrcHeatTexture.SetPixel(i, j, col);
                k++;
            }
        }

        vrcHeatTexture.Apply();
        
        // Render.material gives this renderer its own material instance, and the texture is set on
        // that instance.
        Render.material.SetTexture("_MainTex", vrcHeatTexture);
    }    

    /// <summary>
    /// Returns six rectangles in the x/z plane, where a Rect's y is world z. The front row holds a
    /// side cell, the block-shadow cell and another side cell, starting at the line; the back row
    /// lies behind them. Entries 3 and 5 are then swapped.
    /// </summary>
    public Rect[] Create6ZonesWithBlockShadow(float vrpStartingLine, float vrpBlockStartX, float vrpBlockEndX, float vrpShadowHeight, float vrpMaxZoneHeight)
    {
        bool isTeamUp           = Pr_Team.IsTeamUp;
        var fL                  = Pr_Team.Zone.Pr_CornerFrontLeft;
        var fR                  = Pr_Team.Zone.Pr_CornerFrontRight;
        var bR                  = Pr_Team.Zone.Pr_CornerBackRight;
        var bL                  = Pr_Team.Zone.Pr_CornerBackLeft;

        var rects               = new Rect[6];        
        vrpStartingLine         = Mathf.Abs(vrpStartingLine);
        // The starting line and maximum height are used as magnitudes. Direction comes from the
        // team's up flag, with positive z for up teams.
        float zStarting         = (!isTeamUp) ? -(vrpStartingLine) : vrpStartingLine; 
        vrpMaxZoneHeight        = Mathf.Abs(vrpMaxZoneHeight);

        if (isTeamUp == true)
        {
            //handle shadow block
            Rect rectBlock      = CreateRectWith(vrpBlockStartX, vrpBlockEndX, zStarting, zStarting + vrpShadowHeight);
            rects[0]            = CreateRectWith(vrpBlockEndX,  fL.x, zStarting, zStarting + vrpMaxZoneHeight);
            rects[1]            = rectBlock;
            rects[2]            = CreateRectWith(fR.x, vrpBlockStartX, zStarting, zStarting + vrpMaxZoneHeight);

            rects[3]            = CreateRectAboveRect(rects[0], vrpMaxZoneHeight);
            // The middle back cell stops at the back line. Example: an up team whose block ends at
            // z 3, with a max height of 3 and a back line at z 9, gets min(6, 3) = 3.
            rects[4]            = CreateRectAboveRect(rectBlock, Mathf.Min(Mathf.Abs(bL.z - rectBlock.yMax), vrpMaxZoneHeight));
            rects[5]            = CreateRectAboveRect(rects[2], vrpMaxZoneHeight);
        }

        else
        {
            //handle shadow block
            Rect rectBlock      = CreateRectWith(vrpBlockStartX, vrpBlockEndX, zStarting - vrpShadowHeight, zStarting);
            rects[0]            = CreateRectWith(fL.x, vrpBlockStartX, zStarting - vrpMaxZoneHeight, zStarting);
            rects[1]            = rectBlock;
            rects[2]            = CreateRectWith(vrpBlockEndX, fR.x, zStarting - vrpMaxZoneHeight, zStarting);

            rects[3]            = CreateRectWith(rects[0].xMin, rects[0].xMax, rects[0].yMin - vrpMaxZoneHeight, rects[0].yMin);
            // The same clamp on the negative side, computed from absolute z values.
            float dZ            = Mathf.Min(vrpMaxZoneHeight, Mathf.Abs(Mathf.Abs(bL.z) - Mathf.Abs(rectBlock.yMin)));
            rects[4]            = CreateRectWith(rectBlock.xMin, rectBlock.xMax, rectBlock.yMin - dZ, rectBlock.yMin);
            rects[5]            = CreateRectWith(rects[2].xMin, rects[2].xMax, rects[2].yMin - vrpMaxZoneHeight, rects[2].yMin);
        }

        // After the swap, entry 3 lies behind entry 2 and entry 5 lies behind entry 0.
        Rect rectTmp            = rects[3];
        rects[3]                = rects[5];
        rects[5]                = rectTmp;
        return rects;
    }

    /// <summary>
    /// Builds three square cells of side |vrpZoneSize| from the front-left corner's x at the
    /// starting line, plus a second row farther back. Entries 3 and 5 are then swapped.
    /// </summary>
    public Rect[] Create6Zones(float vrpStartingLine, float vrpZoneSize)
    {
        bool isTeamUp           = Pr_Team.IsTeamUp;
        var fL                  = Pr_Team.Zone.Pr_CornerFrontLeft;
        var fR                  = Pr_Team.Zone.Pr_CornerFrontRight;
        var bR                  = Pr_Team.Zone.Pr_CornerBackRight;
        var bL                  = Pr_Team.Zone.Pr_CornerBackLeft;

        var rects               = new Rect[6];     
        vrpZoneSize             = Mathf.Abs(vrpZoneSize);
        vrpStartingLine         = Mathf.Abs(vrpStartingLine);
        float zS                = (!isTeamUp) ? -(vrpZoneSize) : vrpZoneSize; 
        float xS                = Mathf.Abs(zS);
        float Z                 = (!isTeamUp) ? -(vrpStartingLine) : vrpStartingLine; 

        if (isTeamUp == true)
        {
            rects[0]            = CreateRectWith(fL.x - xS, fL.x, Z, Z + xS);
            rects[1]            = CreateRectToLeftOfRect(rects[0], xS);
            rects[2]            = CreateRectToLeftOfRect(rects[1], xS);
            rects[3]            = CreateRectAboveRect(rects[0], xS);
            rects[4]            = CreateRectToLeftOfRect(rects[3], xS);
            rects[5]            = CreateRectToLeftOfRect(rects[4], xS);
        }

        else
        {
            rects[0]            = CreateRectWith(fL.x, fL.x + xS, Z + zS, Z);
            rects[1]            = CreateRectToRightOfRect(rects[0], xS);
            rects[2]            = CreateRectToRightOfRect(rects[1], xS);
            rects[3]            = CreateRectBelowRect(rects[0], zS);
            rects[4]            = CreateRectToRightOfRect(rects[3], xS);
            rects[5]            = CreateRectToRightOfRect(rects[4], xS);
        }

        Rect rectTmp            = rects[3];
        rects[3]                = rects[5];
        rects[5]                = rectTmp;        
        return rects;
    }

    void LogZones(Rect[] vrpZones)
    {
        string info             = string.Empty;
        for (int i = 0; i < vrpZones.Length; i++)
        {
            info                += " [" + i + "] " + vrpZones[i] + "\n";
        }
    }

    public Rect CreateRectWith(float vrpXMin, float vrpXMax, float vrpYMin, float vrpYMax)
    {
        // Rects are set by their edges, so width and height follow from the bounds, and a max
        // below its min gives a negative size.
        return new Rect { xMin = vrpXMin, xMax = vrpXMax, yMin = vrpYMin, yMax = vrpYMax };
    }

    public Rect CreateRectBelowRect(Rect vrpBelowTo, float vrpHeight)
    {
        // Create6Zones passes a negative height here, which places the new rect below the given
        // one.
        return new Rect { xMin = vrpBelowTo.xMin,        xMax = vrpBelowTo.xMax,        yMax = vrpBelowTo.yMin,        yMin = vrpBelowTo.yMin + vrpHeight };
    }

    public Rect CreateRectAboveRect(Rect vrpRect, float vrpHeight)
    {
        return new Rect { xMin = vrpRect.xMin,    xMax = vrpRect.xMax,    yMax = vrpRect.yMax + vrpHeight, yMin = vrpRect.yMax };
    }

    public Rect CreateRectToRightOfRect(Rect vrpToRightOF, float vrpWidth)
    {
        return new Rect { xMin = vrpToRightOF.xMax, xMax = vrpToRightOF.xMax + vrpWidth,    yMin = vrpToRightOF.yMin,    yMax = vrpToRightOF.yMax };
    }

    public Rect CreateRectToLeftOfRect(Rect vrpRect, float vrpWidth)
    {
        return new Rect { xMax = vrpRect.xMin,    xMin = vrpRect.xMin - vrpWidth,    yMin = vrpRect.yMin,    yMax = vrpRect.yMax };
    }
    #endregion
}
