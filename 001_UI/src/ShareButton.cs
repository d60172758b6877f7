/*
 * Opens the Android share chooser with a localized title and message. OnShareClicked first loads
 * the three texts from the TextManager in SceneLoader params. Only when those params exist does it
 * report a share achievement and start the coroutine. The coroutine waits for the end of the
 * frame, builds a plain-text ACTION_SEND intent, wraps it in a chooser titled with the "share via"
 * text and starts it from Unity's current activity.
 */
#region NAMESPACES

using System.Collections;
using UnityEngine;
using UnityEngine.UI;
#endregion

public class ShareButton : MonoBehaviour
{
    #region Private Attributes

    private string vrcTitleText;
    private string vrcMessageText;
    private string vrcShareViaText;

    #endregion
    /// <summary>
    /// Get text from Scene loader
    /// </summary>
    /// <returns>true if sceneloader has params</returns>
    private bool ReloadTexts()
    {
        // Without scene params there is no TextManager to read, so the texts stay unset and
        // OnShareClicked does nothing.
        if (SceneLoader.HasParams())
        {
            TextManager tmSharedRef = (TextManager)SceneLoader.GetParams("keyTextManager");
            vrcTitleText = tmSharedRef.Get("SHARE_TITLE");
            vrcMessageText = tmSharedRef.Get("SHARE_MSG");
            vrcShareViaText = tmSharedRef.Get("SHARE_VIA");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Take ticket and call coroutine
    /// OnEvent
    /// </summary>
    public void OnShareClicked()
    {
        if (ReloadTexts())
        {
            // The achievement is reported when the chooser is opened, before any app is picked, so
            // it does not depend on the share being completed.
            AchievementInfo vrlInfo = AchievementInfo.CreateShare();
            AchievementsManager.AchievementEvent(vrlInfo);

            StartCoroutine(OnShareAndroid());
        }
    }



    /// <summary>
    /// Ask share on andriod
    /// </summary>
    /// <returns>waiter</returns>
    private IEnumerator OnShareAndroid()
    {
        // The Java calls run after the current frame has finished rendering.
        yield return new WaitForEndOfFrame();

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        // Intent setters return the Intent itself, hence the AndroidJavaObject return type on
        // these calls.
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");

        // The title is passed as both subject and title, so receiving apps that read either extra
        // get it.
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), vrcTitleText);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), vrcTitleText);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), vrcMessageText);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // createChooser makes the system show the app picker each time, with the "share via" text
        // as its heading.
        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, vrcShareViaText);
        currentActivity.Call("startActivity", jChooser);
    }

}
