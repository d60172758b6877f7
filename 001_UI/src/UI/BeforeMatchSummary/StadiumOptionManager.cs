/*
 * Shows the stadium of the current game as a translated name and a small picture, and opens
 * stadium selection on click. The name is set at once in Start. The picture is loaded
 * asynchronously in a coroutine, so the image keeps its previous sprite until the load callback
 * stores the asset holder and assigns it.
 */
using System.Collections;
using Core;
using Core.Attributes;
using Core.Reflection;
using Resources;
using Resources.ResourcesManagement;
using Saveable;
using Sounds;
using UnityEngine;
using UnityEngine.UI;

namespace UI.BeforeMatchSummary
{
    public class StadiumOptionManager : CoreBehaviour
    {
        [SerializeField] private Text _currentStadiumName;
        [SerializeField] private Image _stadiumImage;
        [SerializeField] private Button _button;

        [CoreInject] private GameSaveManager _gameSaveManager;
        [CoreInject] private VirtualStoreAssets _virtualStoreAssets;
        [CoreInject] private GameTranslator _gameTranslator;
        [CoreInject] private AssetBundleManager _assetBundleManager;

        /// <summary>
        /// Assigned only inside the load callback, so it stays null until the asynchronous load
        /// completes.
        /// </summary>
        [Dispose] private SmartAsset<Sprite> _spriteHolder;

        private void Start()
        {
            int currentStadiumId = _gameSaveManager.CurrentGame.Value.StadiumId;
            StadiumProduct stadium = _virtualStoreAssets.GetStadium(currentStadiumId);

            _currentStadiumName.text = _gameTranslator.Translate(stadium.Pr_NameTag);

            StartCoroutine(LoadSprite(currentStadiumId));

            _button.onClick.AddListener(OnStadiumButtonClick);
        }

        private IEnumerator LoadSprite(int stadiumId)
        {
            // The asset name is built from the id, so stadium 2 is loaded as "stadium_small_2"
            // from the "stadiums" bundle.
            yield return _assetBundleManager.GetAssetFromBundleAsync<Sprite>("stadiums", $"stadium_small_{stadiumId}",
                (spriteHolder) =>
                {
                    _spriteHolder = spriteHolder;
                    _stadiumImage.sprite = _spriteHolder.Value;
                });
        }

        public void OnStadiumButtonClick()
        {
            Publish(new ButtonClickEvent());
            Publish(new SceneChangeEvent(SceneName.SelectStadium, null));
        }
    }
}
