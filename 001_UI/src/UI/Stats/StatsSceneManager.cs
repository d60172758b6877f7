/*
 * Backs the statistics scene. On Start it sends a shown-statistics achievement event built from
 * the current save's competition type and gender. Its two click handlers publish a button-click
 * event and then switch to the individual statistics scene, passing a boolean under
 * KEY_INDIVIDUAL_STATS_FOR_TEAM_LEFT that is true for the left team and false for the right.
 */
using Achievements;
using Core;
using Core.Attributes;
using Rules;
using Sounds;

namespace UI.Stats
{
    using Achievements = global::Achievements;
    public class StatsSceneManager : CoreBehaviour
    {
        public const string KEY_INDIVIDUAL_STATS_FOR_TEAM_LEFT = "keyIndividualStatsForTeamLeft";

        [CoreInject] private Saveable.GameSaveManager _gameSaveManager;
        [CoreInject] private Achievements.AchievementsManager _achievementsManager;

        private void Start()
        {
            Achievements.AchievementInfo achievementInfo = Achievements.AchievementInfo.CreateShownStats(_gameSaveManager.CurrentGameSaveInfo.CompetitionType, true, _gameSaveManager.CurrentGameSaveInfo.GenderType);
            _achievementsManager.OnAchievementEvent(achievementInfo);
        }

        public void OnIndividualLeftClick()
        {
            this.Publish(new ButtonClickEvent(true));
            bool left = true;
            this.Publish(new SceneChangeEvent(SceneName.IndividualStats, KEY_INDIVIDUAL_STATS_FOR_TEAM_LEFT, left));
        }

        public void OnIndividualRightClick()
        {
            this.Publish(new ButtonClickEvent(true));
            bool left = false;
            this.Publish(new SceneChangeEvent(SceneName.IndividualStats, KEY_INDIVIDUAL_STATS_FOR_TEAM_LEFT, left));
        }
    }
}
