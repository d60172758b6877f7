/// <summary>
/// Block cover types. Normal and Option take 0 and 1 implicitly, so the explicit 2 and 3 continue
/// the sequence.
/// </summary>
public enum PositionBlockCoverType
{
    Normal,
    Option,
    Assurance = 2,
    DEBUG_NONE = 3
}
