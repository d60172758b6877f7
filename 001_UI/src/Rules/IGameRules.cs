/*
 * Init takes a GameRules object and a multiplayer flag; IsMultiplayer is a getter.
 */
namespace Rules
{
    public interface IGameRules
    {
        bool IsMultiplayer { get; }

        void Init(GameRules rules, bool isMultiplayer);
    }
}
