/*
 * Fills each Text with its tag's string from the "keyTextManager" text manager, upper-cased, with
 * square brackets turned into angle brackets.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialSlot : MonoBehaviour
{
    public string[] TextTag;
    public Text[] text;

    void Start()
    {
        TextManager vrcTextMangaer = (TextManager)SceneLoader.GetParams("keyTextManager");

        int i = 0;
        foreach (string tag in TextTag)
        {
            // Pairs by position; text needs as many entries as TextTag.
            Text txtredContent = text[i];
            string str = vrcTextMangaer.Get(tag);
            str = str.ToUpper();
            str = str.Replace("[", "<");
            str = str.Replace("]", ">");
            txtredContent.text = str;
            ++i;
        }
    }
}
