/*
 * Logs the name of each link clicked in the TextPic on the same object. It subscribes while
 * enabled and unsubscribes on disable, so enable cycles do not stack handlers.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.Events;

public class testHref : MonoBehaviour
{
    public TextPic textPic;

    private void Awake()
    {
        textPic = GetComponent<TextPic>();
       

    }
    void OnEnable()
    {
        textPic.onHrefClick.AddListener(OnHrefClick);
    }

    private void OnDisable()
    {
        textPic.onHrefClick.RemoveListener(OnHrefClick);
    }
    void OnHrefClick(string hrefName)
    {
        Debug.Log("Click on the " + hrefName);


    }
}
