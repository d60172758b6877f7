/*
 * Shows the last selected match effect as a translated name and a small picture, and opens effect
 * selection when its button is pressed. Start reads the effect id from the effects manager, looks
 * up its store entry for the name tag, loads the picture synchronously and wires the button.
 */
using Core;
using Core.Attributes;
using Core.Reflection;
using Legacy.TeamsAndContenders;
using Resources;
using Resources.ResourcesManagement;
using Saveable;
using Sounds;
using UnityEngine;
using UnityEngine.UI;

namespace UI.BeforeMatchSummary
{
    public class EffectOptionManager : CoreBehaviour
    {
        [SerializeField] private Text _title;
        [SerializeField] private Text _currentEffect;
        [SerializeField] private Text _changeText;
        [SerializeField] private Image _stadiumImage;

        [SerializeField] private GameObject _newIndicatorObject;
        [SerializeField] private Text _newText;

        [SerializeField] private Button _thisButton;

        [CoreInject] private GameTranslator _gameTranslator;
        [CoreInject] private EffectsManager _effectsManager;
        [CoreInject] private VirtualStoreAssets _virtualStoreAssets;
        [CoreInject] private AssetBundleManager _assetBundleManager;

        /// <summary>
        /// Kept in a field marked [Dispose] rather than in a local, so the loaded asset holder
        /// lives as long as the component that displays it.
        /// </summary>
        [Dispose] private SmartAsset<Sprite> _spriteHolder;

        private void Start()
        {
            int currentEffectId = _effectsManager.GetLastEffectId();
            EffectProduct effect = _virtualStoreAssets.GetEffect(currentEffectId);

            _currentEffect.text = _gameTranslator.Translate(effect.Pr_NameTag);

            // The asset name is built from the id, so effect 4 is loaded as "effect_small_4" from
            // the "effects" bundle.
            _spriteHolder = _assetBundleManager.GetAssetFromBundle<Sprite>("effects", $"effect_small_{currentEffectId}");

            _stadiumImage.sprite = _spriteHolder.Value;

            _thisButton.onClick.AddListener(OnEffectButtonClick);
        }

        private void OnEffectButtonClick()
        {
            Publish(new ButtonClickEvent());
            Publish(new SceneChangeEvent(SceneName.EffectSelect, null));
        }
    }
}
