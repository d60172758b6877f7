/*
 * Eight sound kinds with implicit values, from Serve at 0 to ScoredSet at 7.
 */
namespace Sounds
{
    public enum SoundType
    {
        Serve, 
        Attack,
        BallBounceBottom,
        BallBounceTop,
        Whistle,
        PointScored,
        LostPoint, 
        ScoredSet,
    }
}
