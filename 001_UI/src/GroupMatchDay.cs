/// <summary>
/// Holds the fixed data for one group-stage fixture slot: match id, stadium, both team ids, city
/// and open-match flag. It returns that data through the I_PhaseMatch getters, and
/// GetMatchParticipant ignores the tournament argument and returns the stored ids unchanged.
/// </summary>
public class GroupMatchDay : I_PhaseMatch
{
    public int Pr_MatchId { get; set; }

    public int Pr_StadiumId { get; set; }

    public int Pr_TeamAId { internal get; set; }

    public int Pr_TeamBId { internal get; set; }

    public string Pr_City { internal get; set; }

    public bool Pr_OpenMatch { internal get; set; }
      
    public int GetMatchId()
    {
        return Pr_MatchId;
    }

    public void GetMatchParticipant(I_Tournament vrpTournament, out int vrpTeamAId, out int vrpTeamBId, out int vrpMatchId) 
    {
        vrpTeamAId = Pr_TeamAId;
        vrpTeamBId = Pr_TeamBId;
        vrpMatchId = Pr_MatchId;
    }

    public string GetCity() 
    {
        return Pr_City;
    }

    public bool IsOpenMatch() 
    {
        return Pr_OpenMatch;
    }

    public int GetStadiumId() 
    {
        return Pr_StadiumId;
    }
}
