/*
 * Sets up the starting-line-up scene. It publishes a top bar with the translated title and a back
 * handler, loads the player team's flag asynchronously, and shows the team's name. Back navigation
 * is ignored while an ad is showing.
 */
using Ads;
using Core;
using Core.Attributes;
using Core.Reflection;
using Localization;
using Resources;
using Resources.ResourcesManagement;
using Saveable;
using Sounds;
using UI.Controls;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UI.StartingLineUp
{
    public class LineUpSceneManager : CoreBehaviour
    {
        [SerializeField] private LineUpExchangePopupManager _lineUpExchangePopupManager;
        [SerializeField] private Image _teamFlag;
        [SerializeField] private Text _teamName;
        [CoreInject] private GameSaveManager _gameSaveManager;
        [CoreInject] private TeamsDataManager _teamsDataManager;
        [CoreInject] private AssetBundleManager _assetBundleManager;
        [CoreInject] private AdsManager _adsManager;
        [CoreInject] private GameTranslator _gameTranslator;

        [Dispose] private SmartAsset<Sprite> _spriteHolder;

        private void Start()
        {
            this.Publish(
                new TopBarViewModel.ReloadTopBarEvent(
                    _gameTranslator.Translate("STARTING_LINE_BAR_TITLE"),
                    true, false, null, OnBackButton));

            InitGui();
        }

        private void InitGui()
        {
            int teamIdToLoad = _gameSaveManager.CurrentGame.Value.PlayerTeamId;
            TeamInfo teamToLoad = _teamsDataManager.GetTeam(teamIdToLoad);

            // The flag loads in a coroutine. OnSpriteLoaded stores the handle in the [Dispose]
            // field and assigns the sprite, so the image stays unset until loading completes.
            StartCoroutine(_assetBundleManager.GetAssetFromBundleAsync<Sprite>(
                "flags", teamToLoad.FlagFileName, OnSpriteLoaded));

            // Only ENG shows the English name; every other language shows the Polish name.
            _teamName.text = LanguagesManager.CurrentLanguage == GameLanguage.ENG ?
                    teamToLoad.EnglishName : teamToLoad.PolishName;
        }

        private void OnSpriteLoaded(SmartAsset<Sprite> spriteHolder)
        {
            _spriteHolder = spriteHolder;
            _teamFlag.sprite = _spriteHolder.Value;
        }

        public void OnBackButton()
        {
            // While an ad is showing, back presses are ignored without playing the click sound.
            if (_adsManager.IsShowing)
                return;

            this.Publish(new ButtonClickEvent(true));
            // Navigates to SceneName.Back with a single-mode scene load.
            this.Publish(new SceneChangeEvent(SceneName.Back, null, null, LoadSceneMode.Single, false, false));
        }
    }
}
