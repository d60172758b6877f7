/// <summary>
/// Animation states a contender can play, from idle and running to ball bounces, attacks, tricks
/// and blocks.
/// </summary>
public enum ContenderAnimationType
{
    Idle,
    Run,
    BallBounceTop,
    BallBounceBottom,
    Attack,
    AttackJump,
    Trick,
    Block
}
