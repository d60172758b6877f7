/*
 * Shows the ball chosen for the current saved game and lets the player go and pick another. On
 * Start it reads the saved ball id, takes the translated name from the matching store product and
 * loads the small sprite from the asset bundle. The button publishes a click event and then a
 * scene change to the ball selection.
 */
using Core;
using Core.Attributes;
using Core.Reflection;
using Development.Logging;
using Localization;
using Resources;
using Resources.ResourcesManagement;
using Saveable;
using Sounds;
using UnityEngine;
using UnityEngine.UI;

namespace UI.BeforeMatchSummary {
    public class BallOptionManager : CoreBehaviour {
        [Dispose]
        private SmartAsset<Sprite> _ballSpriteHolder = null;
        
        [SerializeField]
        private Image _ballImage;
        [SerializeField]
        private Text _currentBallName;
        [SerializeField]
        private Button _ballButton;
        
        [CoreInject]
        private GameSaveManager _gameSaveManager;
        [CoreInject]
        private VirtualStoreAssets _virtualStoreAssets;
        [CoreInject]
        private GameTranslator _gameTranslator;
        [CoreInject]
        private AssetBundleManager _assetBundleManager;
        
        private void Start() {
            _ballButton.onClick.AddListener(OnBallButtonClick);
            
            int currentBallId = _gameSaveManager.CurrentGame.Value.BallId;
            BallProduct selectedBall = _virtualStoreAssets.GetBall(currentBallId);

            _currentBallName.text = _gameTranslator.Translate(selectedBall.Pr_NameTag);
            // The asset name is built from the id, so ball id 3 loads "ball_small_3" from the
            // "ball" bundle; the holder is kept in the [Dispose] field rather than in a local.
            _ballSpriteHolder = _assetBundleManager.GetAssetFromBundle<Sprite>("ball",$"ball_small_{currentBallId}");
            _ballImage.sprite = _ballSpriteHolder.Value;
        }

        private void OnBallButtonClick() {
            Publish(new ButtonClickEvent(true));
            Publish(new SceneChangeEvent(SceneName.BallSelect));
        }
    }
}
