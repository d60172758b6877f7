/*
 * Collects event labels in a UI Text, each followed by two spaces; Reset replaces all of it with
 * the "EVENTS: " header.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ScreenLogText : MonoBehaviour
{
    Text vrcText;

    void Awake()
    {
        vrcText = GetComponent<Text>();
    }

    public void AddText(string vrpText)
    {
        vrcText.text += vrpText + "  ";
    }

    public void Reset()
    {
        vrcText.text = "EVENTS: ";
    }
}
