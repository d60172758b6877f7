/*
 * Shows, on the attached Image, the sprite whose index matches the current language's index in
 * _languages; the two lists are read as parallel. Refresh runs at Start and after every language
 * change, and leaves the sprite unchanged when the language is not listed or has no sprite at its
 * index.
 */
using System.Collections.Generic;
using Core;
using Core.Attributes;
using Localization;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Controls
{
    [RequireComponent(typeof(Image))]
    public class LanguageSpriteSwitcher : CoreBehaviour
    {
        [SerializeField]
        private List<Sprite> _sprites;

        [SerializeField]
        private List<GameLanguage> _languages;

        private void Start()
        {
            this.Refresh();
        }

        [CoreRegisterEventHandler(typeof(LanguagesManager.AfterLanguageChangedEvent), false)]
        private void OnAfterLanguageChangedEvent(object sender, System.EventArgs arg)
        {
            this.Refresh();
        }

        private void Refresh()
        {
            int index = this._languages.IndexOf(LanguagesManager.CurrentLanguage);
            // A null sprite list makes the comparison false, so nothing is assigned.
            if (index != -1 && index < this._sprites?.Count)
            {
                this.GetComponent<Image>().sprite = this._sprites[index];
            }
        }
    }
}
