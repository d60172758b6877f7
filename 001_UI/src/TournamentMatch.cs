/*
 * Holds one tournament match between two Team objects, with its set result, date, city and
 * stadium. A set count of -1 marks an unplayed match, and the winner, loser and result text all
 * require both counts to be non-negative. Matches sort by Pr_MatchId, and Clone makes a shallow
 * copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class TournamentMatch : System.IComparable, System.ICloneable
{
    #region Properties
    public int Pr_MatchId { get; set; }

    /// <summary>
    /// Reads through Pr_TeamA, so it throws when no team is assigned; the same holds for the other
    /// team-derived ids.
    /// </summary>
    public int Pr_MatchTeamAId { get { return Pr_TeamA.Pr_MatchTeamId; } }

    public int Pr_TeamAId { get { return Pr_TeamA.Pr_TeamId; } }

    public Team Pr_TeamA { get; set; }

    public int Pr_MatchTeamBId { get { return Pr_TeamB.Pr_MatchTeamId; } }

    public int Pr_TeamBId { get { return Pr_TeamB.Pr_TeamId; } }

    public Team Pr_TeamB { get; set; }

    public int Pr_TeamASetsWon { get; set; }

    public int Pr_TeamBSetsWon { get; set; }

    public System.DateTime Pr_MatchDate { get; set; }

    public string Pr_City { get; set; }

    public int Pr_StadiumId { get; set; }

    public bool Pr_OpenMatch { get; set; }
    #endregion Properties

    #region Methods
    public TournamentMatch()
    {
        // Both sides at -1 is the unplayed state that IsMatchEnded tests.
        Pr_TeamASetsWon = -1;
        Pr_TeamBSetsWon = -1;
    }

    public bool IsMatchEnded()
    {
        return (Pr_TeamASetsWon >= 0 && Pr_TeamBSetsWon >= 0);
    }

    public int GetLostTeamId()
    {
        if (IsMatchEnded())
        {
            // A tie counts as team A losing: at 2–2 this returns Pr_TeamAId, and GetWinTeamId
            // returns Pr_TeamBId.
            if (Pr_TeamASetsWon > Pr_TeamBSetsWon)
                return Pr_TeamBId;
            else
                return Pr_TeamAId;
        }
        else
            throw new System.Exception("Mecz jeszcze nie zostal zakonczony!");
    }

    public int GetWinTeamId()
    {
        if (IsMatchEnded())
        {
            if (Pr_TeamASetsWon > Pr_TeamBSetsWon)
                return Pr_TeamAId;
            else
                return Pr_TeamBId;
        }
        else
            throw new System.Exception("Mecz jeszcze nie zostal zakonczony!");
    }

    /// <summary>
    /// For example, 3 and 1 with separator ":" gives "3 : 1". An unplayed match gives the fallback
    /// text, "VS" by default.
    /// </summary>
    public string ResultString(string vrpSeparator, string vrpMatchNotPlayedString = "VS")
    {
        if (IsMatchEnded())
            return Pr_TeamASetsWon.ToString() + " " + vrpSeparator + " " + Pr_TeamBSetsWon.ToString();
        else
            return vrpMatchNotPlayedString;
    }

    int System.IComparable.CompareTo(object obj)
    {
        // The cast is direct, so comparing with an object of another type throws
        // InvalidCastException.
        TournamentMatch vrlMatch = (TournamentMatch)obj;
        return this.Pr_MatchId.CompareTo(vrlMatch.Pr_MatchId);
    }

    public override string ToString()
    {
        return this.Pr_TeamA.GetNameByCurrLanguage() + " VS " + this.Pr_TeamB.GetNameByCurrLanguage();
    }

    public static TournamentMatch FindMatchById(List<TournamentMatch> vrpMatchList, int vrpMatchId)
    {
        return vrpMatchList.Find(x => x.Pr_MatchId == vrpMatchId);
    }

    public object Clone()
    {
        // MemberwiseClone copies fields only, so the clone shares the same Team instances.
        return this.MemberwiseClone();
    }
    #endregion Methods
}
