/*
 * Shows the saved-games picker as a grid of five slot records. On awake it queues loading of the
 * record prefab from the "saves" bundle, gives the view model the scene's save-manager component,
 * and hides itself. Each time the view model activates it, the old records are destroyed and five
 * new ones are spawned from the bound saves list, one per slot. The title and loading-screen
 * properties are write-only bindings that push view-model values straight into UI objects.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Attributes;
using Core.Reflection;
using Development.Logging;
using MVVM;
using Resources;
using Resources.ResourcesManagement;
using Saveable;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MainMenu.LoadingSavedGames
{
    public class LoadingSavedGamesView : View<LoadingSavedGamesViewModel>
    {
        [SerializeField]
        private CanvasGroup _canvasGroup;
        [SerializeField]
        private GameObject _loadingScreenObject;
        [SerializeField]
        private Transform _grid;
        [SerializeField]
        private Text _title;
        
        [SerializeField] [ButtonBind("OnCloseButton")]
        private UnityEngine.UI.Button _closeButton;

        [SerializeField]
        private GameSaveManagerComponent _gameSaveManagerComponent;

        [CoreInject]
        private GameSaveManager _gameSaveManager;
        [CoreInject]
        private AssetBundleManager _assetBundleManager;
        [CoreInject]
        private CoreMainThreadActionsQueue _mainThreadActionsQueue;

        /// <summary>
        /// Holds every spawned record so the next activation can destroy them; its capacity matches
        /// the five slots.
        /// </summary>
        private readonly List<GameObject> _spawnedRecordsObjects = new List<GameObject>(5);

        [Dispose]
        private SmartAsset<GameObject> _smartGameRecordHolder;

        #region PropertyBinders

        /// <summary>
        /// The getter returns a constant because the binding only writes here, setting the title
        /// text.
        /// </summary>
        [PropertyBind]
        private string _titleContent
        {
            get { return string.Empty; }
            set { _title.text = value; }
        }

        [PropertyBind]
        private List<GameSaveInfo> _savedGames { get; set; }

        [PropertyBind]
        private bool _loadingScreen
        {
            get { return false; }
            set { _loadingScreenObject.SetActive(value); }
        }
        
        #endregion

        protected override void OnAwake()
        {
            base.OnAwake();
            // The prefab arrives later through the callback, so an activation before it lands logs
            // an error and shows no records.
            _mainThreadActionsQueue.Enqueue(_assetBundleManager.GetAssetFromBundleAsync<GameObject>("saves",
                "SavedGameRecord", asset => { _smartGameRecordHolder = asset; }));
            ViewModel.Initialize(_gameSaveManagerComponent);
            _canvasGroup.alpha = 1;
            // Starts hidden until the view model asks for activation.
            gameObject.SetActive(false);
        }

        protected override void OnEnableDisable(bool active)
        {
            base.OnEnableDisable(active);
            if (active)
            {
                // Clearing first keeps repeated openings from stacking records in the grid.
                ClearGameObjects();
                SpawnSavedGamesRecords();
            }
        }

        private void SpawnSavedGamesRecords()
        {
            if (_smartGameRecordHolder == null)
            {
                CoreLogger.Log(this, "Game save record prefab not loaded while we want to spawn them.",
                    LogLevel.Error);
                return;
            }

            // Slots 0 to 4 always get a record; an empty slot gets a null save.
            for (int i = 0; i < 5; i++)
            {
                var gameInfo = _savedGames.FirstOrDefault(e => e.Slot == i);
                var goGOObject = Instantiate(_smartGameRecordHolder.Value, _grid, false);
                // The type defaults to the view's mode, and an existing save overrides it. For
                // example, a QuickMatch save in slot 2 of the tournament view still gets
                // QuickMatch, and any other competition type maps to Tournament.
                var type = ViewModel.IsTournament ? Match.MatchType.Tournament : Match.MatchType.QuickMatch;
                if (gameInfo != null)
                {
                    type = gameInfo.CompetitionType == Rules.CompetitionType.QuickMatch
                        ? Match.MatchType.QuickMatch
                        : Match.MatchType.Tournament;
                }

                goGOObject.GetComponent<SavedGameRecord>().Initialize(i, gameInfo, type);
                _spawnedRecordsObjects.Add(goGOObject);
            }
        }

        private void ClearGameObjects()
        {
            foreach (var gameObject in _spawnedRecordsObjects)
            {
                Destroy(gameObject);
            }

            _spawnedRecordsObjects.Clear();
        }
    }
}
