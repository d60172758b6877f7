/*
 * Drives the trainer-experience bar. On start it takes the bar animator from the same object,
 * links the last ExperiencePopupController found in the scene, and sets the title from the
 * TextManager passed in the scene-loader params. A click opens that popup in its from-bar mode.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ExperienceBarAnim))]
public class ExperienceBarController : MonoBehaviour
{
    public Text Title;

    public ExperienceBarAnim Pr_BarAnim { get; internal set; }

    public ExperiencePopupController Pr_ExpieriencePopupController { get; internal set; }

    private void Start()
    {
        Pr_BarAnim = GetComponent<ExperienceBarAnim>();

        ExperiencePopupController[] vrpPopupContoller = FindObjectsOfType<ExperiencePopupController>();
        if (vrpPopupContoller != null && vrpPopupContoller.Length > 0)
        {
            // The last element of the found array is used. When none is found, the property stays
            // unset.
            Pr_ExpieriencePopupController = vrpPopupContoller[vrpPopupContoller.Length - 1];
        }

        TextManager vrpTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");

        Title.text = vrpTextManager.Get("TRAINER_EXPERIENCE");
    }

    public void OnExperienceBarButtonClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        Pr_ExpieriencePopupController.Show(true);
    }
}
