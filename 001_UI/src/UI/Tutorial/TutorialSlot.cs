/*
 * Translates each configured text tag on Start, upper-cases the result and turns square brackets
 * into angle brackets, so a translation containing [b] ends up as <B>.
 */
using System;
using Core;
using Core.Attributes;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Tutorial
{
	[Serializable]
	public class TutorialText
	{
		public string TextTag;
		public Text Text;
	}

	public class TutorialSlot : CoreBehaviour
	{
		[SerializeField] private TutorialText[] _texts;
		[CoreInject] private GameTranslator _gameTranslator;

		private void Start()
		{
			foreach (var tutorialText in _texts)
			{
				tutorialText.Text.text = _gameTranslator.Translate(tutorialText.TextTag).ToUpper()
					.Replace("[", "<")
					.Replace("]", ">");
			}
		}
	}
}
