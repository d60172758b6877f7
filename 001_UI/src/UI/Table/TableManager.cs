/*
 * Drives the group-stage standings screen. Start publishes a top-bar reload wired to the play and
 * back handlers, hooks the three stat tabs, selects the matches tab and then builds one group
 * block per saved group of the current stage. A tab click publishes a ButtonClickEvent and swaps
 * the won and lost column headers. Play and back activate the lock object and publish scene
 * changes to the time table or the main menu. Other components can attach extra tab listeners
 * through the public Add methods.
 */
using System;
using Core;
using Core.Attributes;
using Development.Logging;
using Saveable;
using Sounds;
using Tournament;
using UI.Controls;
using UI.Table;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UI.Table
{
    public class TableManager : CoreBehaviour
    {
        [SerializeField] private GameObject _globalLock;
        [SerializeField] private TableGroupRow _tableRowPrefab;
        [SerializeField] private Transform _content;
        [SerializeField] private Text _headerWonTitle;
        [SerializeField] private Text _headerLostTitle;
        [SerializeField] private TableColorSet _playerColorSet;
        [SerializeField] private TableColorSet _opponentColorSet;
        [SerializeField] private Button _matchesButton;
        [SerializeField] private Button _setsButton;
        [SerializeField] private Button _littlePointsButton;
        
        [CoreInject] private GameTranslator _gameTranslator;
        [CoreInject] private TournamentManager _tournamentManager;
        [CoreInject] private Resources.ResourcesManagement.AssetBundleManager _assetBundleManager;
        [CoreInject] private TeamsDataManager _teamsDataManager;
        /// <summary>
        /// Passed unchanged to every group block, which hands it each team row it creates.
        /// </summary>
        [SerializeField] private ItemEnlarger _itemEnlarger;

        private void Start()
        {
            // Reload top bar
            Publish
                (
                    new TopBarViewModel.ReloadTopBarEvent
                    (
                        _gameTranslator.Translate(_tournamentManager.GetTopBarGroupPhaseTitleTag(_gameTranslator)),
                        backButtonToMainMenu: false,
                        greenButtonAction: OnPlayButtonClick,
                        backButtonAction: OnBackButtonClick
                    )
                );

            // Add callbacks
            _matchesButton.onClick.AddListener(OnMatchesButtonClick);
            _setsButton.onClick.AddListener(OnSetsButtonClick);
            _littlePointsButton.onClick.AddListener(OnLittlePointsClick);

            // The matches tab is selected at startup without publishing a ButtonClickEvent, and
            // the headers are set before any group block exists.
            OnSetMatchesData();
            InitPrefabs();
        }

        private void InitPrefabs()
        {
            var tournamentStage =
                _tournamentManager.TournamentSaved.GetCurrentStage();
            // A stage without groups leaves the content empty, and nothing below runs.
            if (!tournamentStage.ContainsGroups)
            {
                return;
            }

            var stage = _tournamentManager.TournamentData.GetStageById(tournamentStage.StageId);
            var playerTeamId = _tournamentManager.CompetitionInfo.PlayerTeamId;

            //Ordenar los equipos antes de añadirlos a la tabla
            var savedGroups = tournamentStage.GroupsSortedById;
            // All groups are sorted in a separate pass before any block is created, so each block
            // reads teams already in order.
            foreach (var group in savedGroups)
            {
                _tournamentManager.SortTeamsOnGroup(_tournamentManager.TournamentData, group);
            }

            foreach (var tournamentGroupSaved in savedGroups)
            {
                var stageGroup = stage.GetGroupById(tournamentGroupSaved.GroupId);
                // A saved group with no matching stage group gets an empty name, so its heading
                // shows only the translated group word and the separating space.
                var groupName = stageGroup?.GroupName ?? String.Empty;

                // Init table
                var tableRow = Instantiate(_tableRowPrefab, Vector3.zero, Quaternion.identity, _content);
                // Every block receives the same two color-set objects, so the opponent background
                // written by one block is what the next block starts from.
                tableRow.Init(groupName, 
                    playerTeamId, 
                    _playerColorSet, 
                    _opponentColorSet, 
                    tournamentGroupSaved, 
                    this,
                    _gameTranslator,
                    _teamsDataManager,
                    _assetBundleManager, 
                    _itemEnlarger);
            }
        }

        private void OnMatchesButtonClick()
        {
            Publish(new ButtonClickEvent(true));
            
            OnSetMatchesData();
        }

        private void OnSetMatchesData()
        {
            // The won header is a fixed literal, while the lost header goes through the
            // translator.
            _headerWonTitle.text = "W (3:2)";
            _headerLostTitle.text = _gameTranslator.Translate("P (2:3)");

            // Each tab handler disables only its own button and enables the other two, so the
            // selected tab is the one non-interactable button and cannot be clicked again until
            // another tab is chosen.
            _matchesButton.interactable = false;
            _setsButton.interactable = true;
            _littlePointsButton.interactable = true;
        }

        private void OnSetsButtonClick()
        {
            Publish(new ButtonClickEvent(true));
            
            SetSetsData();
        }

        /// <summary>
        /// Reached only from the sets tab click and changes nothing but the header texts and the
        /// button states.
        /// </summary>
        private void SetSetsData()
        {
            _headerWonTitle.text = _gameTranslator.Translate("WIN_SHORT");
            _headerLostTitle.text = _gameTranslator.Translate("LOOSE_SHORT");

            _matchesButton.interactable = true;
            _setsButton.interactable = false;
            _littlePointsButton.interactable = true;

        }

        private void OnLittlePointsClick()
        {
            Publish(new ButtonClickEvent(true));
            
            SetLittlePointsData();
        }

        /// <summary>
        /// Same pattern as the other two tabs, with the earned and lost short labels.
        /// </summary>
        private void SetLittlePointsData()
        {
            _headerWonTitle.text =  _gameTranslator.Translate("EARNED_SHORT");
            _headerLostTitle.text =  _gameTranslator.Translate("LOST_SHORT");

            _matchesButton.interactable = true;
            _setsButton.interactable = true;
            _littlePointsButton.interactable = false;
        }

        private void OnPlayButtonClick()
        {
            // The lock object is activated before the events are published and is not deactivated
            // here.
            _globalLock.SetActive(true);
            Publish(new ButtonClickEvent(true));
            Publish(new SceneChangeEvent(SceneName.TimeTable));
        }

        private void OnBackButtonClick()
        {
            // Same lock-then-publish order as play, but the scene change targets the main menu.
            _globalLock.SetActive(true);
            Publish(new ButtonClickEvent(true));
            Publish(new SceneChangeEvent(SceneName.MainMenu));
        }

        public void AddMatchesButtonClickEvent(Action callback)
        {
            // The callback is wrapped in a new lambda, so passing the same Action to
            // RemoveListener later will not detach it.
            _matchesButton.onClick.AddListener(() => { callback(); });
        }
        
        public void AddSetsButtonClickEvent(Action callback)
        {
            _setsButton.onClick.AddListener(() => { callback(); });
        }
        
        public void AddLittlePointsButtonClickEvent(Action callback)
        {
            _littlePointsButton.onClick.AddListener(() => { callback(); });
        }
        
    }
}
