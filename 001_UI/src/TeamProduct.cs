using System;
using Analytics;

/// <summary>
/// A team of the virtual shop: locked until bought for Pr_Price coins.
/// </summary>
[Serializable()]
public class TeamProduct : IVirtualProduct
{
    public int Pr_Id { get; set; }
    public bool Pr_IsLock { get; set; }
    public int Pr_Price { get; set; }

    public VirtualProduct ProductType => VirtualProduct.Team;

    /// <summary>
    /// Kind and id, e.g. "team_3".
    /// </summary>
    public string Pr_ProductId => ProductType.ToString().ToLowerInvariant() + "_" + Pr_Id;

    public string ProductId => Pr_ProductId;

    public void ReportUnlockTeam(string teamName)
    {
        ReportHelper.ReportUnlockTeam(this, teamName);
    }
}
