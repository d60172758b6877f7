/*
 * Keeps a team's substitution history in a form that XML serialization can save and load. The
 * constructor creates the two change lists. GetStartingPlayersUsingChangesHistory reads the
 * after-change list to work out who now holds each starting slot. Each entry is a
 * TeamChangePlayerInfoNew, which stores one change with long player ids and flags. Convert turns a
 * record of the older int-id type into that form.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("TeamChangePlayerInfo")]
public class TeamChangeControllerInfo
{
    public TeamChangeControllerInfo()
    {
        // The 40 is only an initial capacity, and the list still grows past it.
        Pr_PlayersToChanges = new List<TeamChangePlayerInfoNew>(40);
        Pr_PlayersAfterChanges = new List<TeamChangePlayerInfoNew>(40);
    }

    [XmlArray("PlayersToChange"), XmlArrayItem("TeamChangePlayerInfoNew", typeof(TeamChangePlayerInfoNew))]
    public List<TeamChangePlayerInfoNew> Pr_PlayersToChanges { get; set; }

    [XmlArray("PlayersAfterChange"), XmlArrayItem("TeamChangePlayerInfoNew", typeof(TeamChangePlayerInfoNew))]
    public List<TeamChangePlayerInfoNew> Pr_PlayersAfterChanges { get; set; }

    //old saving
    [XmlElement("AutomaticChange", typeof(TeamChangePlayerInfoNew))]
    public TeamChangePlayerInfoNew Pr_AutomaticChange { get; set; }


    /// <summary>
    /// Changes the passed array in place and returns that same array. For each id, only the last
    /// change that names that id, as player in or player out, is used. If the id was the player in,
    /// it stays. If it was the player out, the slot takes that change's player in. Example: slot
    /// [5], changes (out 5, in 9) then (out 2, in 7) gives [9].
    /// </summary>
    public long[] GetStartingPlayersUsingChangesHistory(long[] vrpStartingPlayersIds)
    {
        for (int i = 0; i < vrpStartingPlayersIds.Length; i++)
        {
            var startingPlayer = vrpStartingPlayersIds[i];


            var lastChange = Pr_PlayersAfterChanges.FindLast(vrlChange => vrlChange.Pr_PlayerIn == startingPlayer || vrlChange.Pr_PlayerOut == startingPlayer);

            //either was playerIn in last change or there wasn't any change done
            if (lastChange != null)
            {
                vrpStartingPlayersIds[i] = lastChange.Pr_PlayerIn == startingPlayer ? startingPlayer : lastChange.Pr_PlayerIn;
            }
        }

        return vrpStartingPlayersIds;
    }
}
[XmlRoot("TeamChangePlayerInfoNew")]
public class TeamChangePlayerInfoNew
{
    public TeamChangePlayerInfoNew()
    {
    }

    [XmlElement("PlayerOutId")]
    public long Pr_PlayerOut { get; set; }

    [XmlElement("PlayerInId")]
    public long Pr_PlayerIn { get; set; }

    [XmlElement("LiberoChange")]
    public bool Pr_LiberoChange { get; set; }

    [XmlElement("AutomaticChange")]
    public bool Pr_AutomaticChange { get; set; }

    [XmlElement("AutomaticLiberoToField")]
    public bool Pr_AutomaticLiberoToField { get; set; }

    [XmlElement("ChangeCantBeMade")]
    public bool Pr_ChangeCantBeMade { get; set; }

    /// <summary>
    /// Orders only by the automatic flag: it returns 0 when both flags match, -1 when this change
    /// is manual and the other is automatic, and 1 in the reverse case. Used as a comparison, it
    /// sorts manual changes first.
    /// </summary>
    public int CompareChanges(TeamChangePlayerInfoNew vrpSecond)
    {
        if (Pr_AutomaticChange == vrpSecond.Pr_AutomaticChange)
        {
            return 0;
        }

        if (!Pr_AutomaticChange)
        {
            return -1;
        }

        return 1;
    }

    /// <summary>
    /// True when both players of this change appear in the other change in either role, so (out 3,
    /// in 7) matches (out 7, in 3) as well as itself.
    /// </summary>
    public bool IsSimilarChange(TeamChangePlayerInfoNew vrpSecond)
    {
        return
            (Pr_PlayerOut == vrpSecond.Pr_PlayerIn || Pr_PlayerOut == vrpSecond.Pr_PlayerOut)
            && (Pr_PlayerIn == vrpSecond.Pr_PlayerIn || Pr_PlayerIn == vrpSecond.Pr_PlayerOut);
    }

    /// <summary>
    /// Copies every field, and the int ids widen to long. A null argument throws on the first read.
    /// </summary>
    public static TeamChangePlayerInfoNew Convert(TeamChangePlayerInfo vrpOld)
    {
        var lrcToReturn = new TeamChangePlayerInfoNew();
        lrcToReturn.Pr_AutomaticChange = vrpOld.Pr_AutomaticChange;
        lrcToReturn.Pr_AutomaticLiberoToField = vrpOld.Pr_AutomaticLiberoToField;
        lrcToReturn.Pr_ChangeCantBeMade = vrpOld.Pr_ChangeCantBeMade;
        lrcToReturn.Pr_LiberoChange = vrpOld.Pr_LiberoChange;
        lrcToReturn.Pr_PlayerIn = vrpOld.Pr_PlayerIn;
        lrcToReturn.Pr_PlayerOut = vrpOld.Pr_PlayerOut;

        return lrcToReturn;
    }
}
