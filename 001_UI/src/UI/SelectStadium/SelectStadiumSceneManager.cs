/*
 * Drives the stadium selection screen. Start reads the stadium list, sets the top bar with its own
 * back action and fills one StadiumGridItem per stadium, matched by index. A click on a locked
 * stadium stores its id as the preview id and switches to the stadium preview scene. A click on an
 * unlocked one saves it as the current stadium and redraws the grid. If that stadium was already
 * current, the click also navigates back.
 */
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Resources.ResourcesManagement;
using Saveable;
using Sounds;
using System;
using System.Collections.Generic;
using UI.Controls;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI.SelectStadium
{
    public class SelectStadiumSceneManager : CoreBehaviour
    {
        [SerializeField]
        private GameObject _globalLock;

        [SerializeField]
        private StadiumGridItem[] _stadiumGridItems;

        [CoreInject]
        private AssetBundleManager _assetBundleManager;

        [CoreInject]
        private GameTranslator _gameTranslator;

        [CoreInject]
        private GameSaveManager _gameSaveManager;

        [CoreInject]
        private VirtualStoreAssets _virtualStoreAssets;

        private List<StadiumProduct> _stadiums;

        void Start()
        {
            _stadiums = _virtualStoreAssets.GetStadiums();

            CoreGameEventsManager.Publish(this, new TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate("CHANGE_STADIUM_TITLE"), backButtonAction: OnBackButtonClick));

            ReloadStadiums();
        }

        private void ReloadStadiums()
        {
            // Grid items and stadiums pair by index, so their counts must match or this throws.
            if (_stadiums.Count != _stadiumGridItems.Length)
            {
                throw new Exception("Nieprawidlowa ilosc stadionow");
            }

            int currentStadiumId = _gameSaveManager.CurrentGame.Value.StadiumId;

            for (int i = 0; i < _stadiums.Count; i++)
            {
                StadiumGridItem stadiumItem = _stadiumGridItems[i];
                StadiumProduct stadium = _stadiums[i];

                stadiumItem.SetData(this, i, stadium, currentStadiumId == stadium.Pr_Id, _gameTranslator, _assetBundleManager);
            }
        }

        public void OnStadiumButtonClick(int stadiumIndex)
        {
            StadiumGridItem currentItem = _stadiumGridItems[stadiumIndex];
            StadiumProduct currentStadium = _stadiums[stadiumIndex];

            if (currentStadium.Pr_IsLock)
            {
                // The id is stored on the shared save manager before the single-mode scene change
                // to the preview is published.
                _gameSaveManager.PreviewStadiumId = currentStadium.Pr_Id;

                CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.StadiumPreview,
                    null, null, LoadSceneMode.Single, false, false));
            }
            else
            {
                // Compared before StadiumId is overwritten, so this is true only when the current
                // stadium is clicked again.
                bool backToSettings = _gameSaveManager.CurrentGame.Value.StadiumId == currentStadium.Pr_Id;
                _gameSaveManager.CurrentGame.Value.StadiumId = currentStadium.Pr_Id;
                // Unlike the ball screen, this one saves before redrawing.
                _gameSaveManager.CurrentGame.Save();
                ReloadStadiums();

                if (backToSettings)
                {
                    _globalLock.SetActive(true);
                    CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.Back));
                }
            }
        }

        /// <summary>
        /// Handler for the top bar's back button: it publishes the click sound event and then a
        /// scene change back.
        /// </summary>
        private void OnBackButtonClick()
        {
            this.Publish(new ButtonClickEvent());
            this.Publish(new SceneChangeEvent(SceneName.Back));
        }
    }
}
