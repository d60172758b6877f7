/*
 * Drives one cell of the achievement grid. Init stores the achievement, its controller and its
 * manager, then RefreshState draws the cell as locked or unlocked. The locked view shows a locked
 * title and the unlock price. The unlocked view shows the localized title and three difficulty
 * icons, and grays the background until easy is completed. Info clicks open the controller's info
 * panel, and lock clicks hand the achievement and this cell back to the controller. RefreshState
 * is public so the cell can be redrawn after its state changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementGridItem : MonoBehaviour {

	public Material GrayscaleMaterial;
	public Material NormalMaterial;
	public Color ImageGrayedAlpha = new Color(1, 1, 1, 0.26171875f);
	public Color ImageNormal = Color.white;

	public Color TitleColorLocked;
	public Color TitleColorUnlocked;

    public Text Title;
    public Image Background;
    public Image DifficultyBackgroundShadow;

    public GameObject LockItems;
    public GameObject UnlockItems;
    public Text LockPrice;

	public GameObject DifficultyObjects;
    public Image DifficultyEasy;
    public Image DifficultyNormal;
    public Image DifficultyHard;

    public Achievement Pr_Achievement { get; internal set; }

    private AchievemtnGridActionController vrcController;
	private AchievementsManager vrcManager;

    /// <summary>
    /// vrcManager must be set before RefreshState runs, since it supplies every sprite. In the
    /// locked case, RefreshState overwrites the title set here.
    /// </summary>
    public void Init(Achievement vrpAchiv, AchievemtnGridActionController vrpController, AchievementsManager vrpManager) {
        Pr_Achievement = vrpAchiv;
        vrcController = vrpController;

        Title.text = vrpAchiv.GetAchievementTitleForCurrentLangugage();

		vrcManager = vrpManager;
		Material mat = Instantiate(Background.material) as Material;
		Background.material = mat;

		RefreshState ();
	}

	/// <summary>
	/// Tint, material and shadow are swapped together; in the grayed state the shadow goes fully
	/// transparent.
	/// </summary>
	private void SetIsGrayed(bool vrpGrayed) {
		if (vrpGrayed) {
			Background.color = ImageGrayedAlpha;
			Background.material = GrayscaleMaterial;
			DifficultyBackgroundShadow.color = new Color (1, 1, 1, 0.0f);
		} else {
			Background.color = ImageNormal;
			Background.material = NormalMaterial;
			DifficultyBackgroundShadow.color = Color.white;
		}
	}

    public void OnInfoClicked() {
		MenuSoundManager.PlayBtnClick (true);
        vrcController.InfoPanel.ShowForAchievement(Pr_Achievement);
    }

    public void OnLockClicked() {
        vrcController.OnAchievementClick(Pr_Achievement, this);
    }

    public void RefreshState() {
		TextManager tm = SceneLoader.GetParams ("keyTextManager") as TextManager;

		Background.sprite = vrcManager.Pr_SpriteIcons.GetSpriteForAchievement(Pr_Achievement);
		DifficultyObjects.SetActive (false);

		// The cell counts as locked only when neither the saved record nor the achievement itself
		// is unlocked; a null saved record counts as not unlocked.
		if ((Pr_Achievement.Pr_SavedAchievement == null || !Pr_Achievement.Pr_SavedAchievement.Pr_Unlocked) && 
			(!Pr_Achievement.Pr_Unlocked)) {

			Title.text = tm.Get("ACHIEV_LOCKED_TEXT");
			Title.color = TitleColorLocked;
			LockItems.SetActive(true);
			UnlockItems.SetActive(false);
			LockPrice.text = Pr_Achievement.Pr_UnlockPrice.ToString();
			SetIsGrayed (false);
		} else {
            Title.text = Pr_Achievement.GetAchievementTitleForCurrentLangugage();
			Title.color = TitleColorUnlocked;
			LockItems.SetActive(false);
			UnlockItems.SetActive(true);

			DifficultyObjects.SetActive (true);
			DifficultyEasy.sprite = vrcManager.Pr_SpriteIcons.GetSpriteDifficultyEasy(Pr_Achievement);
			DifficultyNormal.sprite = vrcManager.Pr_SpriteIcons.GetSpriteDifficultyNormal(Pr_Achievement);
			DifficultyHard.sprite = vrcManager.Pr_SpriteIcons.GetSpriteDifficultyHard(Pr_Achievement);

			if (!Pr_Achievement.Pr_SavedAchievement.Pr_CompletedEasy) {
				SetIsGrayed (true);
			} else {
				SetIsGrayed (false);
			}
		}
	}

}
