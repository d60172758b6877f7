/*
 * Sets the top bar title to the translated EVERY_DAY_POINTS_TITLE text when the scene starts.
 */
using Core;
using Core.Attributes;
using UI.Controls;

namespace UI.EveryDayPoints
{
    public class EveryDayPointsSceneManager : CoreBehaviour
    {
        [CoreInject]
        private GameTranslator _gameTranslator;

        private void Start()
        {
            Publish(new TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate("EVERY_DAY_POINTS_TITLE")));
        }
    }
}
