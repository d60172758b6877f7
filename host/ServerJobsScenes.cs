// The start's stand-in for what the editor wired by hand in the bonus code's scene (RedeemBonusKey): its two popups
// start hidden, as the code shows them when a code is answered, and each has the button whose click was set in the
// editor (failedPopupButton closes the failure popup, confirmedPopupButton the confirmation).
using System.Linq;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	internal static class ServerJobsScenes
	{
		internal static void Arrange(UnityEngine.SceneManagement.Scene loading, SceneName scene)
		{
			if (scene != SceneName.RedeemBonusKey)
			{
				return;
			}
			var l_redeem = loading.GetRootGameObjects().SelectMany(o => o.GetComponentsInChildren<UI.Bonuses.RedeemBonusKeySceneManager>(true)).FirstOrDefault();
			if (l_redeem == null)
			{
				return;
			}
			var l_failed = SceneObjects.Field<GameObject>(l_redeem, "_submitFailedPopup");
			var l_confirmed = SceneObjects.Field<Component>(l_redeem, "_confirmedPopup");
			PopupButton(l_failed, "failedPopupButton").onClick.AddListener(l_redeem.OnFailedPopupButtonClick);
			PopupButton(l_confirmed.gameObject, "confirmedPopupButton").onClick.AddListener(l_redeem.OnConfirmedPopupButtonClick);
		}

		private static Button PopupButton(GameObject popup, string name)
		{
			popup.SetActive(false);
			var l_button = new GameObject(name);
			l_button.transform.SetParent(popup.transform, false);
			l_button.AddComponent<RectTransform>();
			return l_button.AddComponent<Button>();
		}
	}
}
