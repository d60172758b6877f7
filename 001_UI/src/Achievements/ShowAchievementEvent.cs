/*
 * An event that carries a single achievement, stored read-only at construction, for whatever
 * displays it.
 */
using Core.InternalCommunication;
using Saveable;

namespace Achievements
{
    public class ShowAchievementEvent : CoreGameEvent
    {
        public Achievement Achievement
        {
            get;
        }

        public ShowAchievementEvent(Achievement achievement)
        {
            Achievement = achievement;
        }
    }
}
