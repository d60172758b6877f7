/*
 * Fills the difficulty screen's titles and descriptions from a TextManager passed between scenes.
 * It stores the chosen level in the current competition's saved result and then opens the
 * match-length scene. Escape and the back button both leave through the top bar.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manager sceny Difficulty, ustawiający parametr - poziom trudności
/// </summary>
public class DifficultySceneManager : MonoBehaviour
{
    public TopBarScript TopBar;
    public Text easyTitleText;
    public Text easyDescText;
    public Text normalTitleText;
    public Text normalDescText;
    public Text hardTitleText;
    public Text hardDescText;

    public GameSaveManager Pr_SaveManager { get; set; }

    private void Start()
    {

        Pr_SaveManager = FindObjectOfType<GameSaveManager>();

        Init();
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnBackButtonClick();
        }
    }

    private void Init()
    {
        // An earlier scene must have stored the TextManager under keyTextManager; it is read only
        // once, from Start.
        var vrlTextManger = (TextManager)SceneLoader.GetParams("keyTextManager");

        easyTitleText.text = vrlTextManger.Get("ŁATWY");
        easyDescText.text = vrlTextManger.Get("EASY_LVL_DESC");

        normalTitleText.text = vrlTextManger.Get("NORMALNY");
        normalDescText.text = vrlTextManger.Get("NORMAL_LVL_DESC");

        hardTitleText.text = vrlTextManger.Get("TRUDNY");
        hardDescText.text = vrlTextManger.Get("HARD_LVL_DESC");
    }

    /// <summary>
    /// Funkcja ustawiajaca trudnosc meczu i przejscie do sceny do wybrania dlugosci meczu
    /// </summary>
    /// <param name="vrpDifficultyValue">wybrana trudnosc 0-latwy, 1-normalny, 2-trudny</param>
    public void SetDifficulty(int vrpDifficultyValue)
    {
        MenuSoundManager.PlayBtnClick(true);
        // The integer is cast straight to En_DifficultyLevel, so each button's value must equal
        // the enum's numeric value.
        var vrlDifficulty = (En_DifficultyLevel)vrpDifficultyValue;

        Pr_SaveManager.Pr_CurrentCompetition.Pr_Result.Pr_DifficutySelected = true;
        Pr_SaveManager.Pr_CurrentCompetition.Pr_Result.Pr_Difficulty = vrlDifficulty;
        // The choice is saved before the scene load, so it is kept even if the next scene is left.
        Pr_SaveManager.Pr_CurrentCompetition.Save();

        // Passes DifficultyScene as keyLastSceneName so the match-length scene can tell where it
        // was opened from.
        SceneLoader.LoadScene("MatchLengthScene", "keyLastSceneName", "DifficultyScene");
    }

    /// <summary>
    /// Funkcja wywoluje sie przy wcisnieciu buttona Back
    /// </summary>
    public void OnBackButtonClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        TopBar.OnBackButtonClicked();
    }


}
