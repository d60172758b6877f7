using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scena w ktorej wybiera sie efekt
/// </summary>
public class ChangeEffectSceneManager : MonoBehaviour
{
    /// <summary>
    /// Globalna blokada klikniec przycisków na czas transitionu
    /// </summary>
    public GameObject GlobalLock;

    /// <summary>
    /// Referencja na top bar, dzieki któremu przechodzi sie do poprzedniej sceny
    /// </summary>
    public TopBarScript TopBar;
    /// <summary>
    /// Popup dla doswiadczenia
    /// </summary>
    public ExperiencePopupController ExperiencePopup;
    /// <summary>
    /// Lista przyciskow z efektami
    /// </summary>
    public EffectGridItem[] EffectGridItems;

    public Canvas MainCanvas;
    /// <summary>
    /// Dostepne efekty
    /// </summary>
    private List<EffectProduct> vrcEffects;

    /// <summary>
    /// Referencja do obiektu GameSaveManager, gdzie zapisana jest obecna gra
    /// </summary>
    public GameSaveManager Pr_GameSave { get; set; }

    private void Start()
    {
        Pr_GameSave = FindObjectOfType<GameSaveManager>();

        vrcEffects = VirtualStoreAssets.GetEffects();

        // The popup uses this name to know which scene it belongs to.
        this.ExperiencePopup.Pr_CurrentSceneName = "EffectSelectScene";

        //Jezeli poprzednia scena nie jest scena MatchScene, powrotna jest BeforeMatchSummaryScene
        if (SceneLoader.HasParams())
        {
            if (SceneLoader.ContainsParam("keyLastSceneName"))
            {
                if (!(SceneLoader.GetParams("keyLastSceneName").ToString().Equals("MatchScene")))
                {
                    SceneLoader.AddParams("keyLastSceneName", "BeforeMatchSummaryScene");
                }
            }
            else
            {
                SceneLoader.AddParams("keyLastSceneName", "BeforeMatchSummaryScene");
            }
        }

        ReloadEffects();

        if (TopBar != null)
        {
            // The back button in the top bar is sent through this scene so the MatchScene case can
            // unload the scene.
            TopBar.BackBttnDelegateAction = OnBackButtonClicked;
        }
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape is ignored while an ad is shown.
            if (AdsManager.IsShowing)
            {
                return;
            }
            MenuSoundManager.PlayBtnClick(true);
            // If the popup handles Back, the scene stays open.
            if (this.ExperiencePopup.OnHardwareButtonBackClicked())
            {
                return;
            }
            OnBackButtonClicked();
        }
    }

    /// <summary>
    /// Funkcja obslugujaca klikniecie przycisku Back
    /// </summary>
    public void OnBackButtonClicked()
    {
        LockClick();
        //Jezeli poprzednia scena to MatchScene, scena jest usuwana; w przeciwnym razie powrot przez top bar
        if (SceneLoader.GetParams("keyLastSceneName").ToString().Equals("MatchScene"))
        {
            SceneLoader.RemoveParam("keySource");
            SceneLoader.UnloadScene("EffectSelectScene");
        }
        else
        {
            // Clears the delegate first, so the top bar does its own back handling and does not
            // call back into this method.
            TopBar.BackBttnDelegateAction = null;
            TopBar.OnBackButtonClicked();
        }
    }
    /// <summary>
    /// Funkcja resetujaca efekty przy zmianach
    /// </summary>
    private void ReloadEffects()
    {
        var vrlEffects = VirtualStoreAssets.GetEffects();
        // set objects
        var vrlNumberOfEffects = vrlEffects.Count;
        // The grid is built by position, so the number of effects must equal the number of grid
        // items.
        if (vrlNumberOfEffects != EffectGridItems.Length)
        {
            throw new System.Exception("Nieprawidlowa ilosc efektów");
        }

        var vrlLastEffectId = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_LastEffectId;

        for (int i = 0; i < vrlNumberOfEffects; i++)
        {
            var vrpEffectGridItem = EffectGridItems[i];
            var vrlVrpEffect = vrlEffects[i];
            // Only the effect matching the last saved id is marked selected.
            vrpEffectGridItem.SetData(this, i, vrlVrpEffect, vrlLastEffectId == vrlVrpEffect.Pr_Id);
        }
    }

    private IEnumerator OpenScene(string vrpSceneName, float vrpDelay = 0.0f)
    {
        yield return new WaitForSeconds(vrpDelay);
        SceneLoader.LoadScene(vrpSceneName, (string)null, (string)null);
    }

    private IEnumerator OpenSceneAdditive(string vrpSceneName, float vrpDelay = 0.0f)
    {
        yield return new WaitForSeconds(vrpDelay);
        EffectsStoreFromMatchHelper.LoadEffectPreviewSceneIfPossible(Camera.main, MainCanvas, ReloadEffects);
    }

    /// <summary>
    /// Funkcja wywolywana po nacisnieciu na przycisk z danym efektem
    /// </summary>
    /// <param name="vrpEffectPosition">Pozycja przycisku</param>
    public void OnEffectBtnClick(int vrpEffectPosition)
    {
        var vrlEffectGridItem = EffectGridItems[vrpEffectPosition];
        // Reads the list cached at Start, while ReloadEffects fetches a new one; both are used by
        // the same index.
        var vrlEffect = vrcEffects[vrpEffectPosition];
        //Gdy wybrany efekt jest zablokowany przechodzi sie do sceny do jego kupienia/wygrania
        if (vrlEffect.Pr_IsLock)
        {
            OnLockedEffectClick(vrlEffect.Pr_Id);
            return;
        }

        // Must be read before SetEffect changes the saved last effect id.
        bool vrlLastCompetetionEquals = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_LastEffectId == vrlEffect.Pr_Id;

        //Ustawienie efektu
        EffectsManager.SetEffect(Pr_GameSave, vrlEffect.Pr_Id, (vrlEffect.Pr_Id != 0));
        Pr_GameSave.Pr_CurrentCompetition.Save();

        ReloadEffects();

        // Clicking the effect already in use closes the scene; a different effect is only reported
        // and the scene stays open.
        if (vrlLastCompetetionEquals)
        {
            LockClick();
            OnBackButtonClicked();
        }
        else
        {
            ReportChangeEffect(vrlEffect);
        }
    }

    /// <summary>
    /// Funkcja wywolywana gdy wybrany jest efekt zablokowany
    /// </summary>
    /// <param name="vrpEffectId">Id zablokowanego efektu</param>
    private void OnLockedEffectClick(int vrpEffectId)
    {
        //Przekazanie ostatniego wybranego efektu, na ktory wskoczyla blokada
        Pr_GameSave.Pr_PreviewEffectId = vrpEffectId;
        if (SceneLoader.ContainsParam("keyLastSceneName"))
        {
            if (SceneLoader.GetParams("keyLastSceneName").ToString().Equals("MatchScene"))
            {
                // Over a running match the preview is loaded on top and calls ReloadEffects when
                // it closes, so unlocks show up here.
                StartCoroutine(OpenSceneAdditive("EffectPreviewScene"));
            }
            else
            {
                StartCoroutine(OpenScene("EffectPreviewScene"));
            }
        }
        else
        {
            StartCoroutine(OpenScene("EffectPreviewScene"));
        }

    }

    private void LockClick()
    {
        GlobalLock.SetActive(true);
    }

    /// <summary>
    /// Wyslanie swiatowi w GA informacji, ze efekt na stadionie jest juz jest inny
    /// </summary>
    /// <param name="vrpEffect">Obiekt efektu</param>
    private void ReportChangeEffect(I_VirtualProduct vrpEffect)
    {
        GAHelper.ReportEvent(GAHelper.CategoryGameSettings, GAHelper.ActionChangeEffect, vrpEffect.GetProductId());
    }
}
