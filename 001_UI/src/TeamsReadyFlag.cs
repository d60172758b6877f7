/// <summary>
/// Holds one ready flag for the up team and one for the down team; AreTeamsReady is true only when
/// both are set, and Reset clears both.
/// </summary>
public class TeamsReadyFlag
{
    public bool Pr_TeamUpIsReady { get; set; }
    public bool Pr_TeamDownIsReady { get; set; }

    public void Reset()
    {
        this.Pr_TeamDownIsReady = false;
        this.Pr_TeamUpIsReady = false;
    }

    public bool AreTeamsReady()
    {
        return this.Pr_TeamDownIsReady && this.Pr_TeamUpIsReady;
    }
}
