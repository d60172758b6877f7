/*
 * Handles back navigation in the main menu. A hardware back press is marked consumed and routed to
 * OnGoBack, which shows a positive/negative exit popup; only a positive answer quits the
 * application.
 */
using System;
using Core.Attributes;
using Core.Reflection;
using UI.Popups;

namespace UI.MainMenu
{
    public class MainMenuSceneRules : SceneRules
    {
        #region HardwareBackButtonHandling

        [CoreRegisterEventHandler(typeof(HardwareBackButtonEvent))]
        private void OnHardwareBackButtonEvent(object sender, EventArgs arg)
        {
            (arg as HardwareBackButtonEvent).Consumed = true;
            OnGoBack();
        }

        #endregion

        public override void OnGoBack()
        {
            Publish(new ShowPopupEvent(PopupOptions.PositiveNegative, "EXIT", "EXIT_WINDOW_DIALOG", OnPopupResult, true, PopupSize.W800H600));
        }

        private void OnPopupResult(PopupResult result)
        {
            // Any other result leaves the menu open.
            if (result.ResultType == PopupResultType.Positive)
            {
                UnityEngine.Application.Quit();
            }
        }
    }
}
