/*
 * A serializable row pairing a Tag with English and Polish text. The ClassMapping attribute names
 * ScriptableLanguageDictionary, an .xlsx path and the string Dictionary.
 */
using Core.Balance;
using UnityEngine;

namespace Localization
{
    [System.Serializable]
    [SerializeField]
    [ClassMapping(true, typeof(ScriptableLanguageDictionary), "Assets/Editor/EditorResources/Volleyball.xlsx", "Dictionary")]
    public struct DictionaryRecord
    {
        public string Tag;

        public string English;

        public string Polish;
    }
}
