/*
 * Opens the link under a left click on a TextMeshPro text. It finds the link whose region contains
 * the mouse and passes that link's ID to Application.OpenURL, so link IDs act directly as URLs.
 * Any exception is logged with whatever link ID had been read by then.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.Messages
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class TextWithLinks : MonoBehaviour, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            string linkID = string.Empty;
            try
            {
                TextMeshProUGUI textMeshPro = GetComponent<TextMeshProUGUI>();

                if (eventData.button == PointerEventData.InputButton.Left)
                {
                    // Hit-tests Input.mousePosition rather than the event position, with a null
                    // camera as used for a Screen Space Overlay canvas.
                    int linkIndex = TMP_TextUtilities.FindIntersectingLink(textMeshPro, Input.mousePosition, null);
                    // Returns -1 when the pointer is over no link, in which case nothing opens.
                    if (linkIndex > -1)
                    {
                        TMP_LinkInfo linkInfo = textMeshPro.textInfo.linkInfo[linkIndex];
                        linkID = linkInfo.GetLinkID();
                        Application.OpenURL(linkID);
                    }
                }
            }
            catch (Exception)
            {
                // The ID is still empty if the failure came before the link was read.
                Debug.LogErrorFormat("Fail to open {0}.", linkID);
            }
        }
    }
}
