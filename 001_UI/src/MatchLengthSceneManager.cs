/*
 * Controls the match-length choice screen. Start finds the GameSaveManager, stores
 * "DifficultyScene" under "keyLastSceneName" and fills three option texts with their set and
 * tie-break lengths and currency rewards. Each option button writes its lengths into the current
 * competition, saves it and loads SelectTeam. The Escape key and the back button both go through
 * the TopBar's back handling.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MatchLengthSceneManager : MonoBehaviour
{

    #region Public Attributes
    public GameSaveManager Pr_SaveManager { get; set; }

    public TopBarScript TopBar;

    public Text shortTitleText;
    public Text shortDescText;
    public Text mediumTitleText;
    public Text mediumDescText;
    public Text realisticTitleText;
    public Text realisticDescText;

    #endregion


    public void Start()
    {

        // Must run before any option button is used, since SetLength reads the current competition
        // through this reference.
        Pr_SaveManager = FindObjectOfType<GameSaveManager>();

        SceneLoader.AddParams("keyLastSceneName", "DifficultyScene");
        InitText();
    }

    private void Update()
    {
        // GetKeyUp is true only on the frame the key is released, so one press triggers a single
        // back action.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnBackButtonClick();
        }
    }



    private void InitText()
    {
        TextManager txtManager = (TextManager)SceneLoader.GetParams("keyTextManager");
        shortTitleText.text = txtManager.Get("KRÓTKI");
        string shortDes = txtManager.Get("KRÓTKI_OPIS");
        // "%X1" and "%Y1" must be replaced before "%X" and "%Y". Otherwise replacing "%X" with,
        // say, 5 would turn "%X1" into "51". The numbers here match the ones passed by
        // OnShortButtonClick.
        shortDes = shortDes.Replace("%X1", 12.ToString());
        shortDes = shortDes.Replace("%Y1", 8.ToString());
        // The reward amounts are read from the store configuration by action name, so they follow
        // its values rather than fixed numbers.
        shortDes = shortDes.Replace("%X", VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_victory_short").ToString());
        shortDes = shortDes.Replace("%Y", VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_turnament_victory_short").ToString());
        shortDescText.text = shortDes;
        mediumTitleText.text = txtManager.Get("ŚREDNI");
        string midDes = txtManager.Get("ŚREDNI_OPIS");
        midDes = midDes.Replace("%X1", 18.ToString());
        midDes = midDes.Replace("%Y1", 12.ToString());
        midDes = midDes.Replace("%X", VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_victory_normal").ToString());
        midDes = midDes.Replace("%Y", VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_turnament_victory_normal").ToString());
        mediumDescText.text = midDes;
        realisticTitleText.text = txtManager.Get("REALISTYCZNY");
        string longDes = txtManager.Get("REALISTYCZNY_OPIS");
        longDes = longDes.Replace("%X1", 25.ToString());
        longDes = longDes.Replace("%Y1", 15.ToString());
        longDes = longDes.Replace("%X", VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_victory_long").ToString());
        longDes = longDes.Replace("%Y", VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_turnament_victory_long").ToString());
        realisticDescText.text = longDes;
    }

    private void SetLength(int vrpSetLength, int vrpTieBreakLength)
    {
        //Play sound
        MenuSoundManager.PlayBtnClick();
        // Relies on a current competition already being set, as AddNewGame does before loading the
        // difficulty scene.
        Pr_SaveManager.Pr_CurrentCompetition.Pr_Result.Pr_SetLength = vrpSetLength;
        Pr_SaveManager.Pr_CurrentCompetition.Pr_Result.Pr_TieBreakLength = vrpTieBreakLength;

        // Saving before the scene load keeps the chosen lengths if the next scene reads the
        // competition from storage.
        Pr_SaveManager.Pr_CurrentCompetition.Save();
        SceneLoader.LoadScene("SelectTeam", "keyLastSceneName", "MatchLengthScene");
    }


    public void OnShortButtonClick()
    {
        SetLength(12, 8);
    }

    public void OnMediumButtonClick()
    {
        SetLength(18, 12);
    }

    public void OnRealisticButtonClick()
    {
        SetLength(25, 15);
    }

    public void OnBackButtonClick()
    {
        //Play sound
        MenuSoundManager.PlayBtnClick();
        TopBar.OnBackButtonClicked();
    }

}
