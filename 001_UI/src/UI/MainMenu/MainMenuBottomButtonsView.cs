/*
 * Binds the eight main-menu bottom buttons to MainMenuBottomButtonsViewModel. Each ButtonBind
 * string names the view-model method that handles the click, so renaming a handler there means
 * changing the matching string here.
 */
using Core.Attributes;
using MVVM;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MainMenu
{
	public class MainMenuBottomButtonsView : View<MainMenuBottomButtonsViewModel>
	{
		#region inspectorFields

		[SerializeField]
		[ButtonBind("OnFbButtonClick")]
		private Button _fbButton;
		[SerializeField]
		[ButtonBind("OnSoundButtonClick")]
		private Button _soundButton;
		[SerializeField]
		[ButtonBind("OnShareButtonClick")]
		private Button _shareButton;
		[SerializeField]
		[ButtonBind("OnRewardsButtonClick")]
		private Button _rewardsButton;
		[SerializeField]
		[ButtonBind("OnPrivacyPolicyButtonClick")]
		private Button _privacyPolicyButton;
		[SerializeField]
		[ButtonBind("OnEnglishButtonClick")]
		private Button _englishLanguageButton;
		[SerializeField]
		[ButtonBind("OnPolishButtonClick")]
		private Button _polishLanguageButton;
		[SerializeField]
		[ButtonBind("OnMoreGamesButtonClick")]
		private Button _moreGamesButton;

		#endregion
	}
}
