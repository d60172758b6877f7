// The start's stand-in for what the editor set by hand in two scenes. The bonus code's (RedeemBonusKey): its two
// popups start hidden, as the code shows them when a code is answered, and each has the button whose click was set in
// the editor (failedPopupButton closes the failure popup, confirmedPopupButton the confirmation). A single message's
// (SingleMessage): the full-screen picture starts hidden; SetImage shows it (its Awake sets its button's click then)
// and its fade hides it again.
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
			if (scene == SceneName.SingleMessage)
			{
				var l_message = loading.GetRootGameObjects().SelectMany(o => o.GetComponentsInChildren<UI.Messages.SingleMessageSceneManager>(true)).FirstOrDefault();
				l_message?.GetComponentInChildren<UI.Messages.FullScreenImage>(true).gameObject.SetActive(false);
				return;
			}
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
