/*
 * Exposes four serialized buttons, each tagged with a ButtonBind attribute that names a
 * DifficultyViewModel handler of the same name: easy, normal, hard and back.
 */
namespace UI.Difficulty
{
	using MVVM;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Difficulty view
	/// </summary>
	public class DifficultyView : View<DifficultyViewModel>
	{
		// buttons
		[SerializeField] 
		[ButtonBind("OnEasyClick")] 
		private Button _easyButton;

		[SerializeField] 
		[ButtonBind("OnNormalClick")] 
		private Button _normalButton;

		[SerializeField] 
		[ButtonBind("OnHardClick")] 
		private Button _hardButton;

		[SerializeField] 
		[ButtonBind("OnBackButtonClick")] 
		private Button _backButton;

	}
}
