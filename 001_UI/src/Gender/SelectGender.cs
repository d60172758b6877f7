/*
 * Builds and shows the gender picker when a ShowGenderSelectViewEvent arrives. It creates one
 * button for MEN and one for WOMEN, each carrying the match type, slot index and editing flag. On
 * a click, the chosen gender is stored as the "currentGender" scene parameter and passed to
 * GameSaveManager. The view is hidden by HideSelectGenderViewEvent or by the top bar back button,
 * and its active state is the only visibility flag.
 */
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Match;
using Saveable;
using Sounds;
using UI;
using UI.Controls;
using UnityEngine;

namespace Gender
{
    public class ShowGenderSelectViewEvent : CoreGameEvent
    {
        public MatchType MatchType { get; }
        public int SlotIndex { get; }
        public bool TeamsEditing { get; }

        public ShowGenderSelectViewEvent(MatchType matchType, int slotIndex, bool teamsEditing)
        {
            MatchType = matchType;
            SlotIndex = slotIndex;
            TeamsEditing = teamsEditing;
        }
    }

    public class HideSelectGenderViewEvent : CoreGameEvent
    {

    }

    public class SelectGender : CoreBehaviour
    {
        [SerializeField]
        private GameObject _selectGenderViewContent;
        [SerializeField]
        private GameObject _genderSlotItemPrefab;
        [SerializeField]
        private GameObject _selectGenderRowsContent;

        [CoreInject]
        private GameSaveManager _gameSaveManager;
        [CoreInject]
        private GameTranslator _gameTranslator;

        public bool IsGenderSelectViewVisible
        {
            get { return _selectGenderViewContent.activeInHierarchy; }
        }

        [CoreRegisterEventHandler(typeof(ShowGenderSelectViewEvent))]
        private void OnShowGenderSelectViewEvent(object sender, System.EventArgs arg)
        {
            var data = arg as ShowGenderSelectViewEvent;
            ShowSelectGenderView(data.MatchType, data.SlotIndex, data.TeamsEditing);
        }

        [CoreRegisterEventHandler(typeof(HideSelectGenderViewEvent))]
        private void OnHideSelectGenderViewEvent(object sender, System.EventArgs arg)
        {
            HideSelectGenderView();
        }

        private void ShowSelectGenderView(MatchType matchType, int slotIndex, bool teamsEditing)
        {
            // If the view is already active, the call does nothing. A second show event with
            // another slot index therefore leaves the old buttons and their slot in place.
            if (!IsGenderSelectViewVisible)
            {
                DestroyAllChildOnGenderContent();
                AddGenderButton(GenderType.MEN, matchType, slotIndex, teamsEditing);
                AddGenderButton(GenderType.WOMEN, matchType, slotIndex, teamsEditing);

                _selectGenderViewContent.SetActive(true);

                // Reloads the top bar with the translated title and routes its back action to
                // OnBackButton, which only hides the view.
                Publish(new TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate("SELECT_GENDER_POPUP_TITLE"),
                    false, false, null, OnBackButton));
            }
        }

        private void DestroyAllChildOnGenderContent()
        {
            // Unity's Destroy is deferred to the end of the frame, so childCount stays fixed
            // during the loop and each old row is visited once.
            for (int i = 0; i < _selectGenderRowsContent.transform.childCount; i++)
            {
                Destroy(_selectGenderRowsContent.transform.GetChild(i).gameObject);
            }
        }

        private void AddGenderButton(GenderType genderType, MatchType matchType, int slotIndex, bool teamsEditing)
        {
            GameObject vrpGo = Instantiate(_genderSlotItemPrefab);
            vrpGo.transform.SetParent(_selectGenderRowsContent.transform, false);
            vrpGo.GetComponent<SelectGenderButton>().Init(this, genderType, matchType, slotIndex, teamsEditing, _gameTranslator.Translate(genderType.GetGenderDisplayTag()));
        }

        public void HideSelectGenderView()
        {
            _selectGenderViewContent.SetActive(false);
        }

        public void OnGenderSelected(MatchType matchType, GenderType genderType, int slotIndex, bool teamsEditing)
        {
            // The gender is stored before the save manager runs, so any GenderBasedImageLoader
            // that awakes afterwards reads it. This method does not hide the view itself.
            CoreSceneManager.AddParam("currentGender", genderType);
            _gameSaveManager.OnGenderSelected(matchType, genderType, slotIndex, teamsEditing);
        }

        public void OnBackButton()
        {
            HideSelectGenderView();
        }
    }
}
