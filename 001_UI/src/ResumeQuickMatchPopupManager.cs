using UnityEngine;

/// <summary>
/// Wyświetlanie informacji o wykryciu zapisanego meczu szybkiego
/// </summary>
public class ResumeQuickMatchPopupManager : MonoBehaviour 
{
    /// <summary>
    /// Kontaner dialog fullscreen
    /// </summary>
    private DialogTwoButtonsController DialogController;

    private void Start()
    {
        // A DialogTwoButtonsController must be on the same object.
        DialogController = GetComponent<DialogTwoButtonsController>();
        // InitText runs again every time the dialog reports refreshed text.
        DialogController.Ev_TextRefreshed += OnTextRefreshed;
        InitText();
    }


    /// <summary>
    /// Repsond to text refreshed
    /// </summary>
    /// <param name="vrpDialogBase"></param>
    private void OnTextRefreshed(DialogBase vrpDialogBase)
    {
        InitText();
    }


    /// <summary>
    /// Inicjalizacja tekstu
    /// </summary>
    private void InitText()
    {
        TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
    }
}
