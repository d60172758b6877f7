/// <summary>
/// Plain data pairing a player id with a percent value.
/// </summary>
public class PlayerCoachTimeInfo
{
    public long Pr_PlayerId { get; set; }
    public float Pr_Percent { get; set; }
}
