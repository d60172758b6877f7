using System.Collections.Generic;
using Core.Attributes;
using Development.Logging;
using Localization;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// Gives the text of a key in the current game language (LanguagesManager.CurrentLanguage), from the shipped
	/// ScriptableLanguageDictionary. The key's dictionary is rebuilt when the language changed since the last lookup.
	/// A key with no text gives the key itself back (and a warning in the log).
	/// </summary>
	[CoreRegister]
	public class GameTranslator
	{
		private readonly ScriptableLanguageDictionary _languageDictionary;
		private Dictionary<string, string> _dictionary;
		private GameLanguage _dictionaryLanguage;

		public GameTranslator()
		{
			_languageDictionary = ScriptableObject.CreateInstance<ScriptableLanguageDictionary>();
			_languageDictionary.LoadFromResources();
			LoadDictionary(LanguagesManager.CurrentLanguage);
		}

		public string Translate(string key)
		{
			if (_dictionaryLanguage != LanguagesManager.CurrentLanguage)
			{
				LoadDictionary(LanguagesManager.CurrentLanguage);
			}

			string l_text;
			if (key != null && _dictionary.TryGetValue(key, out l_text))
			{
				return l_text;
			}

			CoreLogger.Log(this, "No translation for key: " + key, LogLevel.Warning);
			return key;
		}

		/// <summary>
		/// The key's text used as a format, e.g. "Group{0}" with " A" gives "Group A".
		/// </summary>
		public string Translate(string key, params object[] param)
		{
			return string.Format(Translate(key), param);
		}

		private void LoadDictionary(GameLanguage language)
		{
			_dictionary = _languageDictionary.GetDictionary(language);
			_dictionaryLanguage = language;
		}
	}
}
