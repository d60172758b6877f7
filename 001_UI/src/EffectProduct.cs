using System;

/// <summary>
/// A effect of the virtual shop: locked until bought for Pr_Price coins; Pr_NameTag is its
/// translation key.
/// </summary>
[Serializable()]
public class EffectProduct : IVirtualProduct
{
    public int Pr_Id { get; set; }
    public bool Pr_IsLock { get; set; }
    public int Pr_Price { get; set; }
    public string Pr_NameTag { get; set; }

    public VirtualProduct ProductType => VirtualProduct.Effect;

    /// <summary>
    /// Kind and id, e.g. "effect_3".
    /// </summary>
    public string Pr_ProductId => ProductType.ToString().ToLowerInvariant() + "_" + Pr_Id;

    public string ProductId => Pr_ProductId;
}
