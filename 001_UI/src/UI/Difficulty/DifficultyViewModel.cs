/*
 * Turns difficulty-screen clicks into saved competition settings and scene-change events. Each
 * difficulty button goes through SetDifficulty, which writes the level into the current
 * competition, saves it and moves on to the MatchLength scene. Back, from either the on-screen
 * button or the hardware back event, publishes a click event and a change to the previous scene.
 */
namespace UI.Difficulty
{
	using Core.Attributes;
	using Core.InternalCommunication;
	using Saveable;
	using Sounds;
	using TeamsAndContenders;
	using Single = TeamsAndContenders.Single;
	using UnityEngine.SceneManagement;

	/// <summary>
	/// Difficulty view model.
	/// </summary>
	[CoreRegister]
	public class DifficultyViewModel : MVVM.ViewModelBase
	{
		// injects
		private readonly GameSaveManager _gameSaveManager;

	
		/// <summary>
		/// Initializes a new instance of the <see cref="T:UI.Difficulty.DifficultyViewModel"/> class.
		/// </summary>
		/// <param name="gameSaveManager">Game save manager.</param>
		public DifficultyViewModel(GameSaveManager gameSaveManager)
		{
			this._gameSaveManager = gameSaveManager;

		}
		
		// mouse events
		private void OnEasyClick()
		{
			this.SetDifficulty(Single.DifficultyLevel.EASY);
		}

		private void OnNormalClick()
		{
			this.SetDifficulty(Single.DifficultyLevel.NORMAL);
		}

		private void OnHardClick()
		{
			this.SetDifficulty(Single.DifficultyLevel.HARD);
		}

		// hardware button event
		[CoreRegisterEventHandler(typeof(HardwareBackButtonEvent))]
		private void OnHardwareButtonClickEvent(object sender, System.EventArgs arg)
		{
			// The cast relies on this handler being registered only for HardwareBackButtonEvent;
			// the event is marked consumed and then follows the same path as the on-screen back
			// button.
			HardwareBackButtonEvent evArgs = (HardwareBackButtonEvent)arg;
			evArgs.Consumed = true;

			this.OnBackButtonClick();
		}

		private void OnBackButtonClick()
		{
			CoreGameEventsManager.Publish(this, new ButtonClickEvent());
			CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.Back));
		}
		

		public void SetDifficulty(Single.DifficultyLevel difficultyLevel)
		{
			CoreGameEventsManager.Publish(this, new ButtonClickEvent(true));
			// Both fields are set before the single Save call, so the flag and the level are
			// persisted together.
			this._gameSaveManager.CurrentCompetition.Value.DifficultySelected = true;
			this._gameSaveManager.CurrentCompetition.Value.DifficultyLevel = difficultyLevel;
			this._gameSaveManager.CurrentCompetition.Save();

			CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.MatchLength));
		}
	}
}
