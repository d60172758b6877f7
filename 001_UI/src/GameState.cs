/// <summary>
/// Phases of a match, from preparing and serving through pauses, celebrations, changes and talks to
/// playing.
/// </summary>
public enum GameState
{
    GamePrepare,
    Serving_TeamDown,
    Serving_TeamUp,
    PointPause,
    Celebration,
    PlayerChange,
    MotivationTalk,
    TrainerTime,
    Playing,
}
