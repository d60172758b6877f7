/*
 * Keeps one team's running tournament standing: match, set and small-point totals, league points
 * and a list of its played results. WorldTournament.SetMatchResult adds to the totals and calls
 * AddMatchPlayed and AddPointsForResult, while this class turns them into an order. CompareTo
 * ranks the better team first by wins, then points, set ratio, small-point ratio, and finally the
 * head-to-head result or team id, so sorting a participant list gives the table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Klasa przechowuj?ca dane o dru?ynie bior?cej udzia? w turnieju.
/// </summary>
public class TournamentParticipant : IComparable
{
	/// <summary>
	/// Returned as the ratio when nothing was lost, so an unbeaten record outranks any real
	/// quotient.
	/// </summary>
	private const float MAX_RATIO = 9999999f;

	/// <summary>
	/// Results of this team's matches, each with both team ids and set scores; FindMatch searches
	/// them for the head-to-head rule.
	/// </summary>
	public List<MatchPlayed> Pr_MatchPlayedList;

	public TournamentParticipant()
	{
		this.Pr_Points = 0;
		this.Pr_MatchesWon = 0;
		this.Pr_MatchesLost = 0;
		this.Pr_MatchesWon_3_2 = 0;
		this.Pr_MatchesLost_2_3 = 0;
		this.Pr_SetsWon = 0;
		this.Pr_SetsLost = 0;
		this.Pr_SmallPointsScored = 0;
		this.Pr_SmallPointsLost = 0;
		this.Pr_MatchPlayedList = new List<MatchPlayed>();
	}
	public TournamentParticipant(int vrpTeamId, string vrpGroupName) : this()
	{
		this.Pr_TeamId = vrpTeamId;
		this.Pr_GroupName = vrpGroupName;
		this.Pr_MatchPlayedList = new List<MatchPlayed>();
	}
	public string Pr_GroupName { get; set; }
	public int Pr_TeamId { get; set; }
	public int Pr_Points { get; set; }
	public int Pr_MatchesWon { get; set; }
	public int Pr_MatchesLost { get; set; }
	public int Pr_MatchesWon_3_2 { get; set; }
	public int Pr_MatchesLost_2_3 { get; set; }
	public int Pr_SetsWon { get; set; }
	public int Pr_SetsLost { get; set; }
	public int Pr_SmallPointsScored { get; set; }
	public int Pr_SmallPointsLost { get; set; }

	public void AddMatchPlayed(int vrpTeamAId, int vrpTeamBId, int vrpTeamAScore, int vrpTeamBScore)
	{
		MatchPlayed matchplayed = new MatchPlayed{Pr_TeamAId = vrpTeamAId, Pr_TeamBId = vrpTeamBId, Pr_TeamAScore = vrpTeamAScore, Pr_TeamBScore = vrpTeamBScore};
		this.Pr_MatchPlayedList.Add(matchplayed);
	}

	/// <summary>
	/// League points from set counts: 3 for 3-0 or 3-1, 2 for 3-2, 1 for losing 2-3, otherwise 0.
	/// </summary>
	public void AddPointsForResult(int vrpMyScore, int vrpOpponentScore)
	{
		if (vrpMyScore == 3)
		{
			if (vrpOpponentScore == 0 || vrpOpponentScore == 1)
			{
				this.Pr_Points += 3;
			}
			else if (vrpOpponentScore == 2)
			{
				this.Pr_Points += 2;
			}
		}
		else if (vrpOpponentScore == 3 && vrpMyScore == 2)
		{
			this.Pr_Points += 1;
		}
	}

	/// <summary>
	/// Returns the first recorded result that MatchPlayed.FindMatch accepts for the two ids, or
	/// null.
	/// </summary>
	private MatchPlayed FindMatch(int vrpTeamAId, int vrpTeamBId)
	{
		foreach(MatchPlayed matchPlayed in this.Pr_MatchPlayedList)
		{
			if (matchPlayed.FindMatch(vrpTeamAId, vrpTeamBId) == true)
			{
				return matchPlayed;
			}
		}

		return null;
	}

	/// <summary>
	/// Sets won over sets lost; 0 with no sets played, MAX_RATIO with none lost. Example: 7 won, 2
	/// lost gives 3.5.
	/// </summary>
	private float SetsRatio()
	{
		if (this.Pr_SetsWon == 0 && this.Pr_SetsLost == 0)
		{
			return 0f;
		}
		if (this.Pr_SetsWon > 0 && this.Pr_SetsLost == 0)
		{
			return TournamentParticipant.MAX_RATIO;
		}

		return (float)this.Pr_SetsWon / (float)this.Pr_SetsLost;
	}

	private float SmallPointsRatio()
	{
		if (this.Pr_SmallPointsScored == 0 && this.Pr_SmallPointsLost == 0)
		{
			return 0f;
		}
		if (this.Pr_SmallPointsScored > 0 && this.Pr_SmallPointsLost == 0)
		{
			return TournamentParticipant.MAX_RATIO;
		}

		return (float)this.Pr_SmallPointsScored / (float)this.Pr_SmallPointsLost;
	}

	/// <summary>
	/// Negative ranks this team higher, so Sort puts the leader first. Example: equal wins and
	/// points, sets 9:3 (3.0) against 9:4 (2.25), so this returns -1.
	/// </summary>
	int IComparable.CompareTo(object obj)
    {
        TournamentParticipant item = (TournamentParticipant)obj;

		if (this.Pr_MatchesWon > item.Pr_MatchesWon)
		{
			return -1;
		}

		if (this.Pr_MatchesWon < item.Pr_MatchesWon)
		{
			return 1;
		}

		if (this.Pr_Points > item.Pr_Points)
		{
			return -1;
		}
		
		if (this.Pr_Points < item.Pr_Points)
		{
			return 1;
		}

		if (this.SetsRatio() > item.SetsRatio())
		{
			return -1;
		}

		if (this.SetsRatio() < item.SetsRatio())
		{
			return 1;
		}

		if (this.SmallPointsRatio() > item.SmallPointsRatio())
		{
			return -1;
		}

		if (this.SmallPointsRatio() < item.SmallPointsRatio())
		{
			return 1;
		}

		// Only a recorded meeting decides by its set score; equal scores there return 0.
		if (this.FindMatch(this.Pr_TeamId, item.Pr_TeamId) != null)
		{
			MatchPlayed matchPlayed = this.FindMatch(this.Pr_TeamId, item.Pr_TeamId);

			if (matchPlayed != null)
			{
				if (matchPlayed.GetScoreForTeam(this.Pr_TeamId) > matchPlayed.GetScoreForTeam(item.Pr_TeamId))
				{
					return -1;
				}

				if (matchPlayed.GetScoreForTeam(this.Pr_TeamId) < matchPlayed.GetScoreForTeam(item.Pr_TeamId))
				{
					return 1;
				}
			}
		}
		else
		{
			// Without a recorded meeting, the lower team id ranks first.
			if (Pr_TeamId > item.Pr_TeamId)
			{
				return 1;
			}

			if (Pr_TeamId < item.Pr_TeamId)
			{
				return -1;
			}
		}

		return 0;
    }

	/// <summary>
	/// Metoda, ktora sprawdza w podanej liscie, turniejowych uczestikow, ktorzy uczestnicza w podanej grupie
	/// </summary>
	/// <param name="vrpPhaseParticipants">Lista turniejowych uczestnikow do przeszukania</param>
	/// <param name="vrpGroupId">Grupa, wg ktorej sortujemy</param>
	/// <returns>Lista uczestnikow danej grupy</returns>
	public static List<TournamentParticipant> GetTournamentParticipantForGroupId(List<TournamentParticipant> vrpPhaseParticipants, string vrpGroupId)
    {
        // Exact group-name match; FindAll returns a new list, empty when no one matches.
        return vrpPhaseParticipants.FindAll(x => x.Pr_GroupName == vrpGroupId);
    }
}
