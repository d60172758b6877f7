/*
 * Extension predicates that group GameState values. Serving covers both Serving states, playing
 * covers only Playing, and ready-for-play is the union of the two.
 */
using Legacy;

namespace Legacy.TeamsAndContenders
{
    public static class GameStateExtension
    {
        /// <summary>
        /// Serving_TeamDown, Serving_TeamUp and Playing return true; every other state, including ones
        /// added later, returns false.
        /// </summary>
        public static bool IsGameReadyForPlay(this GameState state)
        {
            switch (state)
            {
                case GameState.Serving_TeamDown:
                case GameState.Serving_TeamUp:
                case GameState.Playing:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// True only for the two serving states; Playing and every other state return false.
        /// </summary>
        public static bool IsGameServing(this GameState state)
        {
            switch (state)
            {
                case GameState.Serving_TeamDown:
                case GameState.Serving_TeamUp:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Only Playing returns true, so a ready-for-play state that is not serving is playing.
        /// </summary>
        public static bool IsGamePlaying(this GameState state)
        {
            switch (state)
            {
                case GameState.Playing:
                    return true;

                default:
                    return false;
            }
        }
    }
}
