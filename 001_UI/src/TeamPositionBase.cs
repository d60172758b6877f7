/*
 * Abstract base for one team's court positioning. Init links a TeamScript, and the helpers that
 * read Pr_Team need it set first. Subclasses supply the formation through the abstract getters and
 * can cache arrays in the protected properties, which both reset methods set back to null. Shared
 * helpers build zones mirrored by the team's side of the court and pick jittered points inside
 * them. Query helpers filter the team's currently playing players by nominal position, line and
 * priority.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class TeamPositionBase
{

    /// <summary>
    /// Set only by Init and null until then; zone, serve and player-query helpers dereference it.
    /// </summary>
    public TeamScript Pr_Team { get; internal set; }
    /// <summary>
    /// Cached position arrays can be null after Reset; GetPlayerDefendPosition and
    /// GetPlaymakerNextPossition read Pr_PositionsDefend, Pr_PositionsAttack and
    /// Pr_PositionsAfterOpponentServe right after calling their getters, so those reads work only
    /// if the getters store their arrays there.
    /// </summary>
    protected Vector3[] Pr_PositionsDefendServe { get; set; }
    protected Vector3[] Pr_PositionsAttack { get; set; }
    protected Vector3[] Pr_PositionsServe { get; set; }
    /// <summary>
    /// Chooses between the after-opponent-serve array and the attack array in
    /// GetPlaymakerNextPossition, and both reset methods clear it.
    /// </summary>
    public bool Pr_WasReceivingServe { get; internal set; }
    protected Vector3[] Pr_PositionsDefend { get; set; }
    protected Vector3[] Pr_PositionsAfterOpponentServe { get; set; }
    public bool Pr_WasServingTeam { get; set; }

    public abstract En_TeamPosition GetTeamPositionSet();
    public abstract Vector3[] GetPositionsForTeamDefendServe();
    public abstract Vector3[] GetPositionsAfterOpponentServe();
    public abstract En_ArrowDrawType[] GetDrawTypeForTeamDefendServe();
    public abstract En_ArrowDrawType[] GetDrawTypeAfterOpponentServe();
    public abstract PlayerScript GetServingPlayer();
    public abstract Vector3[] GetPositionsDefend();
    public abstract int GetPositionLiberoShouldBe();
    public abstract Vector3[] GetPositionsAttack();
    public abstract Vector3[] GetPositionForServingTeam();
    public abstract bool IsPlayerFromSecondLine(PlayerScript vrpPlayer);
    public abstract int GetIndexCurrentlyPlayingPlayerForPositionInMatch(En_PositionInMatch vrpPosition);
    public abstract int[] GetPositionIndexFrontPlayers();
    public abstract int[] GetPositionIndexSecondLinePlayers();

    public void Init(TeamScript vrpTeam)
    {
        Pr_Team = vrpTeam;
    }

    /// <summary>
    /// Clears only attack and defend state; the serve-related arrays stay cached, and
    /// Pr_WasServingTeam is untouched by both resets.
    /// </summary>
    public virtual void ResetAttackAndDefend()
    {
        Pr_PositionsAttack = null;
        Pr_PositionsDefend = null;
        Pr_WasReceivingServe = false;
    }
    public virtual void Reset()
    {
        Pr_PositionsAttack = null;
        Pr_PositionsDefendServe = null;
        Pr_PositionsServe = null;
        Pr_PositionsAfterOpponentServe = null;
        Pr_PositionsDefend = null;
        Pr_WasReceivingServe = false;
    }

    /// <summary>
    /// Forwards the two coordinates as a Vector2 with x first and z second.
    /// </summary>
    public Rect CreateCenterOfZoneInPosition(float vrpX, float vrpZ,
        float vrpZoneWidth = 3.0f, float vrpZoneHeight = 3.0f)
    {
        return CreateCenterOfZoneInPosition(new Vector2(vrpX, vrpZ), vrpZoneWidth, vrpZoneHeight);
    }

    /// <summary>
    /// Mirrors the given point by side: for the up team x is negated and z kept, otherwise z is
    /// negated and x kept. For example (2, 5) at the default 3 by 3 gives center (-2, 5) and y from
    /// 3.5 to 6.5 for the up team, or center (2, -5) for the other.
    /// </summary>
    public Rect CreateCenterOfZoneInPosition(Vector2 vrpPosition,
       float vrpZoneWidth = 3.0f, float vrpZoneHeight = 3.0f)
    {
        Rect vloPositionZone = new Rect();

        vloPositionZone.width = vrpZoneWidth;
        vloPositionZone.height = vrpZoneHeight;

        if (Pr_Team.IsTeamUp)
        {
            vloPositionZone.center = new Vector2(-vrpPosition.x, vrpPosition.y);
        }
        else
        {
            // The Vector3 converts implicitly to the Vector2 center, dropping its zero z.
            vloPositionZone.center = new Vector3(vrpPosition.x, -vrpPosition.y);
        }

        return vloPositionZone;
    }

    /// <summary>
    /// The random x band sits beside the zone center, from -0.25 to +1.75 for the up team and from
    /// -1.75 to +0.25 otherwise. The final z is the zone edge, yMax for the up team and yMin
    /// otherwise. A zone centered at (0, 9) with height 3 gives z 10.5 for the up team.
    /// </summary>
    protected Vector3 CreateServingPositionRandom(Rect vrpZone)
    {
        float vlpMinZ = Pr_Team.IsTeamUp ? vrpZone.center.y - 0.5f : vrpZone.center.y + 0.5f;
        float vlpMaxZ = Pr_Team.IsTeamUp ? vrpZone.center.y + 1.5f : vrpZone.center.y - 1.5f;
        float vlpMaxX = Pr_Team.IsTeamUp ? vrpZone.center.x + 1.75f : vrpZone.center.x + 0.25f;
        float vlpMinX = Pr_Team.IsTeamUp ? vrpZone.center.x - 0.25f : vrpZone.center.x - 1.75f;

        // Bounds for the down team arrive reversed, for example minZ above maxZ, which
        // RandomPosition accepts because it orders them.
        Vector3 vloRandomPosition = RandomPosition(vlpMinX, vlpMaxX, vlpMinZ, vlpMaxZ);
        vloRandomPosition.z = Pr_Team.IsTeamUp ? vrpZone.yMax : vrpZone.yMin;
        return vloRandomPosition;
    }

    /// <summary>
    /// Returns one point per zone in the same order, and an empty zone array gives an empty result.
    /// </summary>
    public virtual Vector3[] CreatePositionsFromZones(Rect[] vrpZones, 
        float vrpPercentChangeWidth = 0.1f, float vrpPercentChangeHeight = 0.1f)
    {
        Vector3[] vloFinalZones = new Vector3[vrpZones.Length];
        int vloIndex = 0;

        foreach (Rect vlpZone in vrpZones)
        {
            vloFinalZones[vloIndex++] = RandomPositionInZone(vlpZone,
            vrpPercentChangeWidth, vrpPercentChangeHeight);
        }

        return vloFinalZones;
    }

    /// <summary>
    /// Jitters around the zone center by a fraction of its size: width 3 at 0.1 allows plus or
    /// minus 0.3 in x. Only x is clamped to the allowed player range, so z may reach the full
    /// jitter.
    /// </summary>
    protected virtual Vector3 RandomPositionInZone(Rect vrpZone, float vrpPercentChangeWidth, float vrpPercentChangeHeight)
    {
        float vlpWidthChange = vrpZone.width * vrpPercentChangeWidth;
        float vlpHeightChange = vrpZone.height * vrpPercentChangeHeight;

        // Float Random.Range includes both ends.
        float vlpX = Random.Range(vrpZone.center.x - vlpWidthChange, vrpZone.center.x + vlpWidthChange);
        float vlpZ = Random.Range(vrpZone.center.y - vlpHeightChange, vrpZone.center.y + vlpHeightChange);

        vlpX = Mathf.Max(-MatchConstants.MAX_PLAYER_X_POS, vlpX);
        vlpX = Mathf.Min(MatchConstants.MAX_PLAYER_X_POS, vlpX);

        return new Vector3(vlpX, 0, vlpZ);
    }

    protected virtual Vector3 RandomPosition(float vrpMinX, float vrpMaxX, float vrpMinY, float vrpMaxY)
    {
        float vlpX = Random.Range(Mathf.Min(vrpMinX, vrpMaxX), Mathf.Max(vrpMaxX, vrpMinX));
        float vlpZ = Random.Range(Mathf.Min(vrpMinY, vrpMaxY), Mathf.Max(vrpMaxY, vrpMinY));
        return new Vector3(vlpX, 0, vlpZ);
    }

    /// <summary>
    /// Fixed priority table per stage, keyed on the player's nominal position. Any stage other than
    /// Defend or Pass uses the strike table, where positions outside libero, setter and hitter rank
    /// BEST.
    /// </summary>
    public virtual En_PlayerReceivePriority GetPriorityForPlayer(PlayerScript vrpPlayer,
        En_PlayStageType vrpStage)
    {
        En_PlayerPositionName vloCurrentTarget = vrpPlayer.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition;
        int vloIndex = Pr_Team.FindIndexOfPlayer(vrpPlayer);

        if (vrpStage == En_PlayStageType.Defend)
        {
            switch (vloCurrentTarget)
            {
                case En_PlayerPositionName.LIBERO: return En_PlayerReceivePriority.BEST;
                case En_PlayerPositionName.SETTER: return En_PlayerReceivePriority.LOWEST;
                case En_PlayerPositionName.HITTER: return En_PlayerReceivePriority.MEDIUM;
                default: return En_PlayerReceivePriority.LOW;
            }
        }
        if (vrpStage == En_PlayStageType.Pass)
        {
            switch (vloCurrentTarget)
            {
                case En_PlayerPositionName.SETTER: return En_PlayerReceivePriority.BEST;
                case En_PlayerPositionName.LIBERO:
                case En_PlayerPositionName.HITTER: return En_PlayerReceivePriority.MEDIUM;
                default: return En_PlayerReceivePriority.LOW;
            }
        }
        else //strike
        {
            switch (vloCurrentTarget)
            {
                case En_PlayerPositionName.LIBERO: return En_PlayerReceivePriority.LOWEST;
                case En_PlayerPositionName.SETTER: return En_PlayerReceivePriority.LOW;
                case En_PlayerPositionName.HITTER: return En_PlayerReceivePriority.MEDIUM;
                default: return En_PlayerReceivePriority.BEST;
            }
        }
    }

    /// <summary>
    /// Keeps players whose strike priority is MEDIUM or BEST, which means hitters plus any nominal
    /// position other than libero and setter. It skips null slots and vrpExcluded. When
    /// vrpOnlySecondLine is true, players for whom IsPlayerFromSecondLine is true are also skipped.
    /// </summary>
    public List<PlayerScript> GetPlayersForAttack(PlayerScript[] vrpPlayers, PlayerScript vrpExcluded,
        bool vrpOnlySecondLine = false)
    {
        List<PlayerScript> vloContacted = new List<PlayerScript>(6);

        foreach (PlayerScript vlpPlayer in vrpPlayers)
        {
            if (vlpPlayer == null || vlpPlayer == vrpExcluded || (vrpOnlySecondLine &&
                IsPlayerFromSecondLine(vlpPlayer)))
                continue;

            En_PlayerReceivePriority vlpPriority = GetPriorityForPlayer(vlpPlayer, En_PlayStageType.Strike);

            if (vlpPriority == En_PlayerReceivePriority.MEDIUM || vlpPriority == En_PlayerReceivePriority.BEST)
                vloContacted.Add(vlpPlayer);
        }

        return vloContacted;
    }

    /// <summary>
    /// Returns nominal positions in slot order with duplicates kept, so the list can be shorter
    /// than the slot array.
    /// </summary>
    public List<En_PlayerPositionName> GetCurrentPositionNames()
    {
        List<En_PlayerPositionName> vloPositionNames = new List<En_PlayerPositionName>(6);

        // Null slots are skipped here, as in the other loops.
        foreach (PlayerScript vlpPlayer in Pr_Team.Pr_CurrentlyPlayingPlayers)
        {
            if (vlpPlayer == null)
                continue;
            vloPositionNames.Add(vlpPlayer.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition);
        }

        return vloPositionNames;
    }

    /// <summary>
    /// Compares nominal position, not the player's current spot on court, and returns matches in
    /// slot order.
    /// </summary>
    public List<PlayerScript> GetPlayersWithPosition(En_PlayerPositionName vrpPosition)
    {
        List<PlayerScript> vloPlayers = new List<PlayerScript>(6);

        foreach (PlayerScript vlpPlayer in Pr_Team.Pr_CurrentlyPlayingPlayers)
        {
            if (vlpPlayer == null)
                continue;
            if (vlpPlayer.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition == vrpPosition)
            {
                vloPlayers.Add(vlpPlayer);
            }
        }

        return vloPlayers;
    }

    /// <summary>
    /// Counts MIDDLE entries among the playing players and is true for two or more.
    /// </summary>
    public virtual bool HasTwoMiddlePlayers()
    {
        List<En_PlayerPositionName> vloPlayerPositions = GetCurrentPositionNames();
        List<En_PlayerPositionName> vloFound = vloPlayerPositions.FindAll(x => x == En_PlayerPositionName.MIDDLE);
        return vloFound != null && vloFound.Count >= 2;
    }

    /// <summary>
    /// Keeps non-null players that are not second line and not on vrpExcludedPlayers. A libero is
    /// also dropped unless vrpExcludeLibero is false.
    /// </summary>
    public List<PlayerScript> GetFrontPlayers(List<PlayerScript> vrpExcludedPlayers = null,
        bool vrpExcludeLibero = true)
    {
        List<PlayerScript> vloPlayers = new List<PlayerScript>(6);

        foreach (PlayerScript vlpPlayer in Pr_Team.Pr_CurrentlyPlayingPlayers)
        {
            if (vlpPlayer == null || IsPlayerFromSecondLine(vlpPlayer))
                continue;
            if (TeamPositionController.IsPlayerOnExcludedList(vlpPlayer, vrpExcludedPlayers))
                continue;
            if (vlpPlayer.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition == En_PlayerPositionName.LIBERO && vrpExcludeLibero)
                continue;
            vloPlayers.Add(vlpPlayer);
        }

        return vloPlayers;
    }

    /// <summary>
    /// Returns second-line players in slot order, skipping null slots.
    /// </summary>
    public List<PlayerScript> GetPlayersFromSecondLine()
    {
        List<PlayerScript> vloPlayers = new List<PlayerScript>();

        foreach (PlayerScript vlpPlayer in Pr_Team.Pr_CurrentlyPlayingPlayers)
        {
            if (vlpPlayer == null)
                continue;
            //Szukajac playere z 2 line 
            if (IsPlayerFromSecondLine(vlpPlayer))
            {
                vloPlayers.Add(vlpPlayer);
            }
        }

        return vloPlayers;
    }

    /// <summary>
    /// The getter is called for its side effect. The player's team index is then used directly as
    /// an array index, so the defend array must follow the order FindIndexOfPlayer uses.
    /// </summary>
    public Vector3 GetPlayerDefendPosition(PlayerScript vrpPlayer)
    {
        GetPositionsDefend();
        int vloIndex = Pr_Team.FindIndexOfPlayer(vrpPlayer);
        return Pr_PositionsDefend[vloIndex];
    }

    /// <summary>
    /// Index 1 of the chosen array is treated as the playmaker's spot. The after-opponent-serve
    /// array is used while Pr_WasReceivingServe is true, otherwise the attack array.
    /// </summary>
    public Vector3 GetPlaymakerNextPossition()
    {
        if (Pr_WasReceivingServe)
        {
            GetPositionsAfterOpponentServe();
            return Pr_PositionsAfterOpponentServe[1];
        }
        GetPositionsAttack();


        return Pr_PositionsAttack[1];
    }
    /// <summary>
    /// Tests FL, FC, FR, BR, BC and BL in that order, calling the abstract lookup once per check,
    /// and the first match wins. An index that matches none of them maps to R1.
    /// </summary>
    public En_PositionInMatch GetPositionInMatchForPlayingPlayerIndex(int vrpIndex)
    {
        if (vrpIndex == this.GetIndexCurrentlyPlayingPlayerForPositionInMatch(En_PositionInMatch.FL))
        {
            return En_PositionInMatch.FL;
        }
        if (vrpIndex == this.GetIndexCurrentlyPlayingPlayerForPositionInMatch(En_PositionInMatch.FC))
        {
            return En_PositionInMatch.FC;
        }
        if (vrpIndex == this.GetIndexCurrentlyPlayingPlayerForPositionInMatch(En_PositionInMatch.FR))
        {
            return En_PositionInMatch.FR;
        }
        if (vrpIndex == this.GetIndexCurrentlyPlayingPlayerForPositionInMatch(En_PositionInMatch.BR))
        {
            return En_PositionInMatch.BR;
        }
        if (vrpIndex == this.GetIndexCurrentlyPlayingPlayerForPositionInMatch(En_PositionInMatch.BC))
        {
            return En_PositionInMatch.BC;
        }
        if (vrpIndex == this.GetIndexCurrentlyPlayingPlayerForPositionInMatch(En_PositionInMatch.BL))
        {
            return En_PositionInMatch.BL;
        }
        return En_PositionInMatch.R1;
    }
}
