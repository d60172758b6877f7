/*
 * Turns the loaded DictionaryRecord entities, whose collection path is LanguageDictionary, into a
 * tag-to-text lookup for one language.
 */
using System;
using System.Collections.Generic;
using Core.Balance;
using Development;
using Development.Logging;
using UnityEngine;

namespace Localization
{
    public class ScriptableLanguageDictionary : ScriptableCollection<DictionaryRecord>
    {
        protected override string ConcretePath { get { return "LanguageDictionary"; } }

        /// <summary>
        /// PL reads the Polish column, and every other language reads English.
        /// </summary>
        public Dictionary<string, string> GetDictionary(GameLanguage language)
        {
            try
            {
                // Capacity is preset to the record count because each record adds exactly one
                // entry.
                Dictionary<string, string> vrpDictionary = new Dictionary<string, string>(Entities.Length);
                if (language == GameLanguage.PL)
                {
                    for (int i = 0; i < Entities.Length; i++)
                    {
                        vrpDictionary.Add(Entities[i].Tag, Entities[i].Polish);
                    }
                    return vrpDictionary;
                }
                for (int i = 0; i < Entities.Length; i++)
                {
                    vrpDictionary.Add(Entities[i].Tag, Entities[i].English);
                }
                return vrpDictionary;
            }
            catch (Exception vrpException)
            {
                // A duplicate or null Tag makes Add throw. The error is logged and an empty
                // dictionary is returned instead of a partial one, so every lookup then misses.
                CoreLogger.Log(this, "Exception occur during creating dictionary: " + vrpException, LogLevel.Error);
                return new Dictionary<string, string>(0);
            }
        }
    }
}
