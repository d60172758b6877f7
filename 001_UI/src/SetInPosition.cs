/// <summary>
/// Positioning situations: serve, defend serve, defend, attack and after serve.
/// </summary>
public enum SetInPosition
{
    Serve,
    DefendServe,
    Defend,
    Attack,
    AfterServe
}
