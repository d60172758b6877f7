/*
 * A serializable wrapper holding a single GameState value named State.
 */
using System;

namespace Match
{
    [Serializable]
    public struct MatchInfo
    {
        public GameState State;
    }
}
