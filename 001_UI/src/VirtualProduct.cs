/// <summary>
/// Kinds of virtual product: stadium, ball, team or effect.
/// </summary>
public enum VirtualProduct
{
    Stadium,
    Ball,
    Team,
    Effect
}
