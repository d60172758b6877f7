/*
 * Returns the team's English name when the current language is ENG, and its Polish name otherwise.
 */
using Saveable;
using UnityEngine;

namespace Localization
{
    public static class LanguageExtension
    {
        public static string TeamTranslatedName(this TeamInfo team)
        {
            return LanguagesManager.CurrentLanguage == GameLanguage.ENG ? team.EnglishName : team.PolishName;
        }
    }
}
