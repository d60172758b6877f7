/*
 * Shows a dismissible main-menu banner that opens a web link when tapped, but only on devices
 * whose system language is Polish. Show stores the link and an enabled flag in PlayerPrefs. It
 * then shows the banner at once, downloads a new image, or reuses the PNG cached in the temporary
 * cache folder when the image URL matches the saved one. On Start the saved link and image URL are
 * replayed through Show, so a banner shown in an earlier run reappears from the cached file.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class AdsMenuBannerController : MonoBehaviour
{
    /// <summary>
    /// These are PlayerPrefs keys. KEY_IMG_PATH holds the URL of the last successfully downloaded
    /// image, not a file path.
    /// </summary>
    private const string KEY_IMG_PATH = "AdsMenuBannerController_ImgPath";
    private const string KEY_WEB_URL = "AdsMenuBannerController_WebURL";
    private const string KEY_ENABLE_VALUE = "AdsMenuBannerController_EnableValue";

    public Animator Animator;
    public GameObject Content;

    public Image BannerImg;

    #region Parameters
    private string vrcClickURL = null;
    /// <summary>
    /// SaveTexture and LoadTexture share this file name under Application.temporaryCachePath, so
    /// only one banner image is cached at a time.
    /// </summary>
    private string vrcBannerFileName = "banner.png";
    #endregion

    #region IL
    private void Start()
    {
        InitOnStart();
    }

    private void InitOnStart()
    {
        // Once the close button has added this SceneLoader param, both this method and Show return
        // early while the param is present.
        bool vrlCloseBanner = SceneLoader.ContainsParam("keyUserCloseAdsBanner");

        if (vrlCloseBanner)
            return;

        // GetInt returns 0 for a missing key, so nothing is shown until Show has run once and Hide
        // has not reset the flag since.
        bool vrlEnableValue = (PlayerPrefs.GetInt(KEY_ENABLE_VALUE) == 1);

        if (vrlEnableValue)
        {
            string vrlSavedImgPath = PlayerPrefs.GetString(KEY_IMG_PATH);
            string vrlSavedWebURL = PlayerPrefs.GetString(KEY_WEB_URL);

            // Passing the saved image URL makes Show find it equal to the stored one, so it loads
            // the cached file instead of downloading again.
            Show(vrlSavedWebURL, vrlSavedImgPath);
        }
    }

    public void OnCloseBtnClick()
    {
        SceneLoader.AddParams("keyUserCloseAdsBanner", true);
        MenuSoundManager.PlayBtnClick(true);
        Animator.SetTrigger("hide");
    }

    public void OnBannerBtnClick()
    {
        ReportBannerBtnClick();
        MenuSoundManager.PlayBtnClick(true);
        Application.OpenURL(vrcClickURL);
    }

    #endregion

    #region EXERNAL

    public void Show(string vrpWebUrl, string vrpImageUrl = "")
    {
        bool vrlCloseBanner = SceneLoader.ContainsParam("keyUserCloseAdsBanner");

        if (vrlCloseBanner)
            return;

        if (Application.systemLanguage != SystemLanguage.Polish)
            return;

        vrcClickURL = vrpWebUrl;

        PlayerPrefs.SetString(KEY_WEB_URL, vrpWebUrl);
        PlayerPrefs.SetInt(KEY_ENABLE_VALUE, 1);

        // Without an image URL the banner keeps whatever sprite BannerImg already has.
        if (string.IsNullOrEmpty(vrpImageUrl))
        {
            ReportShowBanner();
            Content.SetActive(true);
            Animator.SetTrigger("show");
        }
        else
        {
            string vrlSavedImgPath = PlayerPrefs.GetString(KEY_IMG_PATH);

            // A new or changed URL starts a download. The saved URL is updated only after the
            // download succeeds, so a failed download is tried again on the next Show.
            if (string.IsNullOrEmpty(vrlSavedImgPath) || !vrlSavedImgPath.Equals(vrpImageUrl))
            {
                StartCoroutine(DownloadAndSetImg(vrpImageUrl));
            }
            else
            {
                SetImageFromFile();
            }
        }     
    }
    #endregion

    #region INTERNAL

    public void Hide()
    {
        PlayerPrefs.SetInt(KEY_ENABLE_VALUE, 0);
        Content.gameObject.SetActive(false);
    }

    private void ShowInternal()
    {
        ReportShowBanner();
        Content.SetActive(true);
        Animator.SetTrigger("show");
    }

    private void SetImageFromFile()
    {
        // If the cached file is missing, the texture is null and the banner stays hidden.
        Texture2D vrlTex = LoadTexture();

        if (vrlTex != null)
        {
            int textWidth = vrlTex.width;
            int textHeight = vrlTex.height;
            BannerImg.sprite = Sprite.Create(vrlTex, new Rect(0, 0, textWidth, textHeight), new Vector2(0, 0));
            ShowInternal();
        }
    }

    IEnumerator DownloadAndSetImg(string vrpImageUrl)
    {
        WWW vrlWWW = new WWW(vrpImageUrl);
        yield return vrlWWW;

        // On a download error nothing is saved or shown.
        if (string.IsNullOrEmpty(vrlWWW.error))
        {
            int textWidth = vrlWWW.texture.width;
            int textHeight = vrlWWW.texture.height;

            BannerImg.sprite = Sprite.Create(vrlWWW.texture, new Rect(0, 0, textWidth, textHeight), new Vector2(0, 0));
            PlayerPrefs.SetString(KEY_IMG_PATH, vrpImageUrl);
            SaveTexture(vrlWWW.texture);
            ShowInternal();
        }
    }

    private void SaveTexture(Texture2D vrpTexture)
    {
        string vrlFullPath = Application.temporaryCachePath + "/" + vrcBannerFileName;

        if (File.Exists(vrlFullPath))
        {
            File.Delete(vrlFullPath);
        }

        byte[] vrlBytes = vrpTexture.EncodeToPNG();
        File.WriteAllBytes(vrlFullPath, vrlBytes);

    }

    private Texture2D LoadTexture()
    {
        string vrlFullPath = Application.temporaryCachePath + "/" + vrcBannerFileName;

        if (File.Exists(vrlFullPath))
        {
            byte[] fileData = File.ReadAllBytes(vrlFullPath);
            // The 4x4 size is only a placeholder, because LoadImage resizes the texture to the
            // PNG's dimensions.
            Texture2D text = new Texture2D(4, 4);
            text.LoadImage(fileData);

            return text;
        }

        return null;
    }

    #endregion

    #region Report

    private void ReportBannerBtnClick()
    {
        GAHelper.ReportEvent(GAHelper.CategoryContest, GAHelper.ActionGoUrl, GAHelper.LabelBannerMainMenu, 0L);
    }

    private void ReportShowBanner()
    {
        GAHelper.ReportEvent(GAHelper.CategoryContest, GAHelper.ActionShow, GAHelper.LabelBannerMainMenu, 0L);
    }

    #endregion
}
