using System;
using Core.InternalCommunication;
using UnityEngine;

namespace Localization
{
	/// <summary>
	/// Holds the game's language. The choice is kept in PlayerPrefs (KEY_GAME_LANGUAGE); before the player ever chose,
	/// a Polish system language gives PL and any other gives ENG. A SetGameLanguageEvent switches and stores the language
	/// and then publishes AfterLanguageChangedEvent.
	/// </summary>
	public static class LanguagesManager
	{
		public const string KEY_GAME_LANGUAGE = "keyGameLanguage";

		/// <summary>
		/// Asks for the game language to change.
		/// </summary>
		public class SetGameLanguageEvent : CoreGameEvent
		{
			public GameLanguage Language { get; }

			public SetGameLanguageEvent(GameLanguage language)
			{
				Language = language;
			}
		}

		/// <summary>
		/// Published after the game language changed; CurrentLanguage already holds the new one.
		/// </summary>
		public class AfterLanguageChangedEvent : CoreGameEvent
		{
		}

		/// <summary>
		/// The game's languages under the manager's name for them.
		/// </summary>
		public static class LanguagesEnum
		{
			public const GameLanguage PL = GameLanguage.PL;
			public const GameLanguage ENG = GameLanguage.ENG;
		}

		static LanguagesManager()
		{
			GameLanguage l_default = Application.systemLanguage == SystemLanguage.Polish ? GameLanguage.PL : GameLanguage.ENG;
			CurrentLanguage = (GameLanguage)PlayerPrefs.GetInt(KEY_GAME_LANGUAGE, (int)l_default);
			CoreGameEventsManager.Subscribe<SetGameLanguageEvent>(OnSetGameLanguageEvent);
		}

		public static GameLanguage CurrentLanguage { get; private set; }

		/// <summary>
		/// Culture name for dates and numbers in the current language.
		/// </summary>
		public static string CurrentLanguageLocale
		{
			get { return CurrentLanguage == GameLanguage.PL ? "pl-PL" : "en-US"; }
		}

		private static void OnSetGameLanguageEvent(object sender, EventArgs arg)
		{
			var l_event = (SetGameLanguageEvent)arg;
			CurrentLanguage = l_event.Language;
			PlayerPrefs.SetInt(KEY_GAME_LANGUAGE, (int)CurrentLanguage);
			PlayerPrefs.Save();
			CoreGameEventsManager.Publish(null, new AfterLanguageChangedEvent());
		}
	}
}
