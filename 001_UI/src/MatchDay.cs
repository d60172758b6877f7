/*
 * One scheduled day of fixtures. It holds a group id (empty by default) and a phase used for
 * lookup, a base date, and two parallel lists of kickoff times and I_PhaseMatch slots that are
 * read by the same slot index. Builders must set Pr_Date before AddMatchDateTime and add times and
 * matches in matching order. Every indexed getter forwards to that slot, so an index past either
 * list throws.
 */
using System;
using System.Collections.Generic;

public class MatchDay
{
    public string Pr_GroupId { get; set; }

    public En_TournamentPhase Pr_Phase { get; set; }

    public DateTime Pr_Date { internal get; set; }

    private List<DateTime> vrcMatchesDateTime;
    private List<I_PhaseMatch> vrcMatchesOnDay;

    public MatchDay() 
    { 
        Pr_GroupId = string.Empty; 
        vrcMatchesDateTime = new List<DateTime>();
        vrcMatchesOnDay = new List<I_PhaseMatch>();
    }
    

    /// <summary>
    /// The offset is added to Pr_Date. A midnight date with (18, 30) gives 18:30 that day, and 25
    /// hours rolls onto the next day.
    /// </summary>
    public void AddMatchDateTime(int vrpHour, int vrpMinute)
    {
        DateTime vrlTime = Pr_Date;
        vrlTime = vrlTime.AddHours(vrpHour);
        vrlTime = vrlTime.AddMinutes(vrpMinute); 
        vrcMatchesDateTime.Add(vrlTime);
    }
    public void AddMatch(I_PhaseMatch vrpMatch) 
    {
        vrcMatchesOnDay.Add(vrpMatch);
    }

    public void GetMatchParticipants(I_Tournament vrpTournament, int vrpNumberMatchOnDay, out int vrpTeamAId, out int vrpTeamBId, out int vrpMatchId)
    {
        vrcMatchesOnDay[vrpNumberMatchOnDay].GetMatchParticipant(vrpTournament, out vrpTeamAId, out vrpTeamBId, out vrpMatchId);
    }

    public int GetMatchId(int vrpNumberMatchOnDay)
    {
        return vrcMatchesOnDay[vrpNumberMatchOnDay].GetMatchId();
    }

    public string GetCity(int vrpNumberMatchOnDay) 
    {
        return vrcMatchesOnDay[vrpNumberMatchOnDay].GetCity();
    }

    public int GetStadiumId(int vrpNumberMatchOnDay) 
    {
        return vrcMatchesOnDay[vrpNumberMatchOnDay].GetStadiumId();
    }

    public bool IsOpenMatch(int vrpNumberMatchOnDay) 
    {
        return vrcMatchesOnDay[vrpNumberMatchOnDay].IsOpenMatch();
    }

    public DateTime GetMatchDateTime(int vrpNumberMatchOnDay) 
    {
        return vrcMatchesDateTime[vrpNumberMatchOnDay];
    }

    public static List<MatchDay> FindMatchDayByPhase(List<MatchDay> vrpMatchDay, En_TournamentPhase vrpTournamentPhase) 
    {
        // FindAll keeps the original list order, and that order defines the day numbers callers
        // index.
        return vrpMatchDay.FindAll(x => x.Pr_Phase == vrpTournamentPhase);    
    }

    public static List<MatchDay> FindMatchDayByGroupId(List<MatchDay> vrpMatchday, string vrpGroupId) 
    {
        // Only group-phase days match. A null Pr_GroupId would throw on Equals, which the
        // constructor prevents by defaulting it to empty.
        return vrpMatchday.FindAll(x => x.Pr_GroupId.Equals(vrpGroupId) && x.Pr_Phase == En_TournamentPhase.Group);
    }
}
