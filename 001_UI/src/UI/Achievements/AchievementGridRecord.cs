/*
 * Displays one achievement cell in the achievements grid. Init stores the achievement and its
 * collaborators, wires both buttons and calls RefreshState. RefreshState chooses a locked look,
 * with the locked title and a lock button showing the unlock price, or an unlocked look with the
 * real title, an info button and three difficulty sprites, greyed until an easy completion is
 * recorded. The unlocked button opens the controller's info panel; the lock button hands the click
 * to the controller, which may buy the achievement and call RefreshState and OnInfoClicked on this
 * record.
 */
using Core.InternalCommunication;
using Saveable;
using Sounds;
using UnityEngine;
using UnityEngine.UI;
using Achievements;

namespace UI.Achievements
{
    public class AchievementGridRecord : MonoBehaviour
    {
        [SerializeField]
        private Material _grayScaleMaterial;
        [SerializeField]
        private Material _normalMaterial;

        [SerializeField]
        private Image _backgroundImage;
        [SerializeField]
        private Image _difficultyBackgroundShadow;
        [SerializeField]
        private Image _difficultyEasyImage;
        [SerializeField]
        private Image _difficultyNormalImage;
        [SerializeField]
        private Image _difficultyHardImage;
        [SerializeField]
        private Text _titleLabel;
        [SerializeField]
        private Text _lockPrice;
        [SerializeField]
        private GameObject _difficultyObject;
        [SerializeField]
        private Button _lockButton;
        [SerializeField]
        private Button _unlockButton;

        /// <summary>
        /// Alpha 132 of 255 leaves the background about half opaque when greyed.
        /// </summary>
        private Color _grayedAlpha = new Color32(255, 255, 255, 132);
        private Color _normalColor = new Color32(255, 255, 255, 255);
        private Color _titleColorLocked = new Color32(186, 145, 48, 255);
        private Color _colorUnlocked = new Color32(78, 89, 102, 255);

        private Achievement _achievement;
        private AchievementsGridActionController _achievementsGridActionController;
        private AchievementsManager _achievementsManager;
        private GameTranslator _gameTranslator;

        /// <summary>
        /// Each call adds another listener to both buttons, so one call per record keeps clicks
        /// handled once.
        /// </summary>
        public void Init(Achievement achievement, AchievementsGridActionController achievementsGridActionController, AchievementsManager achievementsManager, GameTranslator gameTranslator)
        {
            _achievement = achievement;
            _gameTranslator = gameTranslator;
            _achievementsGridActionController = achievementsGridActionController;
            _achievementsManager = achievementsManager;
            _titleLabel.text = _achievement.GetAchievementTitleForCurrentLanguage();
            _unlockButton.onClick.AddListener(OnInfoClicked);
            _lockButton.onClick.AddListener(OnLockedClicked);
            RefreshState();
        }

        private void SetIsGrayed(bool grayed)
        {
            _backgroundImage.color = (grayed ? _grayedAlpha : _normalColor);
            _backgroundImage.material = (grayed ? _grayScaleMaterial : _normalMaterial);
            // Greying makes the difficulty shadow fully transparent instead of white.
            _difficultyBackgroundShadow.color = (grayed ? new Color(1f, 1f, 1f, 0f) : Color.white);
        }

        public void OnInfoClicked()
        {
            ButtonClickEvent buttonClickEvent = new ButtonClickEvent(true);
            CoreGameEventsManager.Publish(this, buttonClickEvent);
            _achievementsGridActionController.InfoPanel.ShowForAchievement(_achievement);
        }

        private void OnLockedClicked()
        {
            _achievementsGridActionController.OnAchievementClick(_achievement, this);
        }

        /// <summary>
        /// The controller calls this again after an unlock so the cell switches from the locked to
        /// the unlocked look.
        /// </summary>
        public void RefreshState()
        {
            _backgroundImage.sprite = _achievementsManager.AchievementsSpritesLoader[_achievement.Id];
            // Locked when the achievement's own Unlocked flag is false and the saved record is
            // either missing or not unlocked; for example a null SavedAchievement with Unlocked
            // false gives the locked view.
            if (((_achievement.SavedAchievement != null && !_achievement.SavedAchievement.Unlocked) || _achievement.SavedAchievement == null) && !_achievement.Unlocked)
            {
                _titleLabel.text = _gameTranslator.Translate("ACHIEV_LOCKED_TEXT");
                _titleLabel.color = _titleColorLocked;
                _lockButton.gameObject.SetActive(true);
                _unlockButton.gameObject.SetActive(false);
                _lockPrice.text = _achievement.UnlockPrice.ToString();
                // The locked look is never greyed; this restores the normal colour and material.
                SetIsGrayed(false);
                return;
            }
            _titleLabel.text = _achievement.GetAchievementTitleForCurrentLanguage();
            _titleLabel.color = _titleColorLocked;
            _lockButton.gameObject.SetActive(false);
            _unlockButton.gameObject.SetActive(true);
            _difficultyObject.SetActive(true);
            _difficultyEasyImage.sprite = _achievementsManager.AchievementsSpritesLoader.GetSpriteForDifficultyEasy(_achievement);
            _difficultyNormalImage.sprite = _achievementsManager.AchievementsSpritesLoader.GetSpriteForDifficultyNormal(_achievement);
            _difficultyHardImage.sprite = _achievementsManager.AchievementsSpritesLoader.GetSpriteForDifficultyHard(_achievement);
            // Greyed while neither CompletedEasy nor CompletedEasyWomen is set; either flag alone
            // shows the cell in full colour.
            bool grayed = !_achievement.SavedAchievement.CompletedEasy && !_achievement.SavedAchievement.CompletedEasyWomen;
            SetIsGrayed(grayed);
        }
    }
}
