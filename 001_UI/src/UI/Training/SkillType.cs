/*
 * Four skills with explicit values: Defense 0, Attack 1, Block 2, Serve 3.
 */
namespace UI.Training
{
    public enum SkillType
    {
        Defense = 0,
        Attack = 1,
        Block = 2,
        Serve = 3
    }
}
