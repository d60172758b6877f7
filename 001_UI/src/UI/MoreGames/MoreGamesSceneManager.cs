/*
 * On start, sets the top bar title to the translated "GREAT_GAMES" text and passes a more-games
 * achievement to the injected achievements manager, so the achievement is reported each time this
 * scene starts.
 */
using Core;
using Core.Attributes;
using Sounds;
using UI.Controls;
using UnityEngine;
using Achievements;

namespace UI.MoreGames
{
    using Achievements = global::Achievements;
    public class MoreGamesSceneManager : CoreBehaviour
    {
        [CoreInject]
        Achievements.AchievementsManager _achievementsManager = null;
        
        [CoreInject]
        private GameTranslator _gameTranslator;
        
        void Start()
        {
            this.Publish(new TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate("GREAT_GAMES"), false, true));

            var achievement = AchievementInfo.CreateMoreGames();
            _achievementsManager.OnAchievementEvent(achievement);
        }
    }
}
