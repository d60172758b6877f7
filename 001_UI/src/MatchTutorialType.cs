/// <summary>
/// Tutorial kinds shown during a match, such as net touches, serve positions, swipes, contender
/// changes and trick mistakes.
/// </summary>
public enum MatchTutorialType
{
    BallTouchedNet,
    ForceLoading,
    TeamsOnServePosition,
    ContenderTouchedBall,
    MotivationTalk,
    ContenderChange,
    SwipeStrike,
    SwipeStrikeIntention,
    ContenderTrickPossible,
    ContenderTrickError,
    ContenderTrickTooLate
}
