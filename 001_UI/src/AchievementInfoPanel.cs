/*
 * Shows a modal panel with an achievement's localized title and description, adding a progress
 * line while the achievement is not completed on hard. The panel closes through its close button
 * or through a hardware back press routed to OnHardwareButtonClicked. That method reports the
 * press as consumed only when the panel was open.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementInfoPanel : MonoBehaviour {

	public GameObject PanelObject;

	public Text Title;
	public Text Content;

	public void ShowForAchievement (Achievement vrpAchiv)
	{
		Title.text = vrpAchiv.GetAchievementTitleForCurrentLangugage ();
		Content.text = GetContentText (vrpAchiv);

		PanelObject.SetActive (true);
	}

	/// <summary>
	/// Progress is appended only for targets above 1, for every id except one excluded id, and only
	/// when a saved record exists whose hard level is not done.
	/// </summary>
	private string GetContentText(Achievement vrpAchiv) {

		string retValue = vrpAchiv.GetAchievementDescriptionForCurrentLanguage();

		if ((vrpAchiv.Pr_Value > 1) && (vrpAchiv.Pr_Id != 14L)) {
			if (vrpAchiv.Pr_SavedAchievement != null) {

				if (!vrpAchiv.Pr_SavedAchievement.Pr_CompletedHard) {
					TextManager tm = SceneLoader.GetParams ("keyTextManager") as TextManager;

					if (!vrpAchiv.Pr_CompletionOnDifficultyLevels) {
						// Placeholders are replaced in pairs of current value and target. With a
						// target of 10 and 4 done on hard, %X1 becomes 4 and %X2 becomes 10; the
						// per-difficulty variant puts the same target into %X2, %Y2 and %Z2.
						string translation = tm.Get ("ACHIEV_ALREADY_DONE");
						translation = translation.Replace ("%X1", vrpAchiv.Pr_SavedAchievement.Pr_CurrentValueHard.ToString ());
						translation = translation.Replace ("%X2", vrpAchiv.Pr_Value.ToString ());

						retValue = retValue + translation;
					} else {
						string translation = tm.Get ("ACHIEV_ALREADY_DONE_DIFFICULTY");
						translation = translation.Replace ("%X1", vrpAchiv.Pr_SavedAchievement.Pr_CurrentValueEasy.ToString ());
						translation = translation.Replace ("%X2", vrpAchiv.Pr_Value.ToString ());
						translation = translation.Replace ("%Y1", vrpAchiv.Pr_SavedAchievement.Pr_CurrentValueNormal.ToString ());
						translation = translation.Replace ("%Y2", vrpAchiv.Pr_Value.ToString ());
						translation = translation.Replace ("%Z1", vrpAchiv.Pr_SavedAchievement.Pr_CurrentValueHard.ToString ());
						translation = translation.Replace ("%Z2", vrpAchiv.Pr_Value.ToString ());

						retValue = retValue + translation;
					}
				}
			}
		}

		return retValue;
	}

    public void OnCloseButtonClicked() {
		MenuSoundManager.PlayBtnClick (true);
		PanelObject.SetActive(false);
    }

    public bool OnHardwareButtonClicked() {
        if (PanelObject.activeInHierarchy) {
            OnCloseButtonClicked();
            return true;
        }

        return false;
    }
}
