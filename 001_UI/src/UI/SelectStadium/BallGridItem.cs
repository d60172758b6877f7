/*
 * One cell of the ball picker grid. The manager calls SetData with a BallProduct and the cell's
 * index, and the cell fills in the name, small sprite, lock price, bar sprite and background
 * colour. A ball whose price is zero goes down a separate coming-soon path that disables the
 * button. A click publishes a click sound event and passes the stored index back to the manager's
 * OnBallButtonClick. The loaded sprite is held in a SmartAsset field that is marked for disposal
 * and released in OnDestroy.
 */
using Core.Attributes;
using Core.Reflection;
using Resources;
using Resources.ResourcesManagement;
using Saveable;
using Sounds;
using UnityEngine;
using UnityEngine.UI;

namespace UI.SelectStadium
{
    public class BallGridItem : MonoBehaviour
    {
        [SerializeField]
        private Text _ballName;

        [SerializeField]
        private Image _ballImage;

        [SerializeField]
        private Color _unlockColorText;

        [SerializeField]
        private Color _lockColorText;

        [SerializeField]
        private Text _priceText;

        [SerializeField]
        private Text _unlockText;

        [SerializeField]
        private GameObject _priceObject;

        [SerializeField]
        private GameObject _unlockObject;

        [SerializeField]
        private Image _ballBarSprite;

        [SerializeField]
        private Image _ballBackground;

        [SerializeField]
        private Sprite _currentBallBarSprite;

        [SerializeField]
        private Sprite _defaultBallBarSprite;

        [SerializeField]
        private Color _ballCurrentColorBackground;
        [SerializeField]
        private Color _ballDefaultFirstColorBackground;
        [SerializeField]
        private Color _ballDefaultSecondColorBackground;

        [SerializeField]
        private Button _thisBallButton;

        /// <summary>
        /// Index of this cell in the manager's ball list; it is handed back on click so the manager
        /// can look the ball up again.
        /// </summary>
        private int _position;

        private ChangeBallSceneManager _changeBallSceneManager;

        [Dispose]
        private SmartAsset<Sprite> _ballSpriteHolder;

        private void OnDestroy()
        {

            this.DisposeAllDisposeMembers();
        }

        public void SetData(ChangeBallSceneManager manager, GameTranslator gameTranslator, AssetBundleManager assetBundleManager, int position, BallProduct ball, bool isCurrent)
        {
            // Uczepic wszystkie eventy
            _thisBallButton.onClick.RemoveAllListeners();
            // Listeners are cleared before one is added, so calling SetData again on the same cell
            // leaves a single click handler. ReloadBalls does this after every click.
            _thisBallButton.onClick.AddListener(OnBallButtonClick);

            // A price of zero selects the coming-soon layout. The method returns before the
            // manager and position are stored.
            if(ball.Pr_Price == 0)
            {
                SetComingSoon(ball, gameTranslator, assetBundleManager);
                return;
            }

            _changeBallSceneManager = manager;

            _position = position;

            _unlockText.text = gameTranslator.Translate("UNLOCK");

            _ballName.text = gameTranslator.Translate(ball.Pr_NameTag);

            _ballName.color = ball.Pr_IsLock ? _lockColorText : _unlockColorText;

            _ballSpriteHolder = assetBundleManager.GetAssetFromBundle<Sprite>("ball", $"ball_small_{ball.Pr_Id}");
            _ballImage.sprite = _ballSpriteHolder.Value;


            // The price and unlock objects are shown only while the ball is locked; the price text
            // is filled only in that case too.
            _priceObject.SetActive(ball.Pr_IsLock);

            _ballBarSprite.sprite = isCurrent ? _currentBallBarSprite : _defaultBallBarSprite;

            if (isCurrent)
            {
                _ballBackground.color = _ballCurrentColorBackground;
            }
            else
            {
                // Cells that are not current alternate their background by the parity of the ball
                // id: id 4 gives the second colour, id 3 the first.
                _ballBackground.color = ball.Pr_Id % 2 == 0 ? _ballDefaultSecondColorBackground : _ballDefaultFirstColorBackground;
            }

            if (ball.Pr_IsLock)
            {
                _priceText.text = ball.Pr_Price.ToString();
            }

            _unlockObject.SetActive(ball.Pr_IsLock);
        }

        private void SetComingSoon(BallProduct ball, GameTranslator translator, AssetBundleManager assetBundleManager)
        {
            _thisBallButton.interactable = false;

            _unlockText.text = translator.Translate("COMING_SOON");

            _ballName.text = translator.Translate(ball.Pr_NameTag);

            _ballName.color = _lockColorText;

            // Coming-soon cells load one shared placeholder sprite instead of the per-id sprite
            // used above.
            _ballSpriteHolder = assetBundleManager.GetAssetFromBundle<Sprite>("ball", $"ball_small_soon");
            _ballImage.sprite = _ballSpriteHolder.Value;

            _priceObject.SetActive(false);

            _ballBarSprite.sprite = _defaultBallBarSprite;

            _ballBackground.color = ball.Pr_Id % 2 == 0 ? _ballDefaultSecondColorBackground : _ballDefaultFirstColorBackground;

            if (ball.Pr_IsLock)
            {
                _priceText.text = ball.Pr_Price.ToString();
            }

            _unlockObject.SetActive(ball.Pr_IsLock);
        }

        private void OnBallButtonClick()
        {
            Core.InternalCommunication.CoreGameEventsManager.Publish(this, new ButtonClickEvent());
            _changeBallSceneManager.OnBallButtonClick(_position);
        }
    }
}
