/*
 * Looks up match days in one shared list. Group days are filtered by group id and group phase, any
 * other phase by phase alone. The day number then indexes that filtered list in its original
 * order, so an out-of-range day throws.
 */
using System.Collections.Generic;

public class OfficialTournamentSchedule : I_TournamentSchedule
{
    private List<MatchDay> vrcMatchDayList;

    public OfficialTournamentSchedule(List<MatchDay> vrpMatchDayList)
    { 
        // Keeps the caller's list itself, so later changes to it show through here.
        vrcMatchDayList = vrpMatchDayList;
    }

    public MatchDay GetMatchDay(string vrpGroupId, int vrpDay, En_TournamentPhase vrpTournamentPhase) 
    {
        // The group id is ignored for non-group phases, and playoff callers pass an empty string.
        if (vrpTournamentPhase == En_TournamentPhase.Group)
            return GetMatchDayForGroup(vrpGroupId, vrpDay);
        else
            return GetMatchDayForPlayoffs(vrpTournamentPhase, vrpDay);
    }

    private MatchDay GetMatchDayForPlayoffs(En_TournamentPhase vrpTournamentPhase, int vrpDay) 
    {
        List<MatchDay> vrlPlayoffsMatchDayList = MatchDay.FindMatchDayByPhase(vrcMatchDayList, vrpTournamentPhase);
        return vrlPlayoffsMatchDayList[vrpDay];
    }

    private MatchDay GetMatchDayForGroup(string vrpGroupId, int vrpDay)
    {
        List<MatchDay> vrlGroupMatchDayList = MatchDay.FindMatchDayByGroupId(vrcMatchDayList, vrpGroupId);
        return vrlGroupMatchDayList[vrpDay];
    }
}
