/*
 * One row of the gender picker. Init stores the selection context, sets the label, picks the man
 * or women sprite and wires the click. A click publishes a ButtonClickEvent and hands the stored
 * context back to the SelectGender that created the row.
 */
using Core.InternalCommunication;
using Match;
using Sounds;
using UnityEngine;
using UnityEngine.UI;

namespace Gender
{
    public class SelectGenderButton : MonoBehaviour
    {
        [SerializeField]
        private Sprite _manSprite;
        [SerializeField]
        private Sprite _womenSprite;
        [SerializeField]
        private Text _buttonTitle;
        [SerializeField]
        private Image _buttonImage;
        [SerializeField]
        private Button _button;

        private SelectGender _selectGenderManager;
        private GenderType _genderType;
        private MatchType _matchType;
        private int _slotIndex;
        private bool _teamsEditing;

        public void Init(SelectGender selectGenderManager, GenderType genderType, MatchType matchType, int slotIndex, bool teamsEditing, string buttonTitle)
        {
            _genderType = genderType;
            _matchType = matchType;
            _selectGenderManager = selectGenderManager;
            _slotIndex = slotIndex;
            _teamsEditing = teamsEditing;
            _buttonTitle.text = buttonTitle;
            _buttonImage.sprite = (_genderType == GenderType.MEN) ? _manSprite : _womenSprite;
            // Every Init call adds another listener, so each button should be initialized exactly
            // once after instantiation, as SelectGender does.
            _button.onClick.AddListener(OnSlotButtonClick);
        }

        public void OnSlotButtonClick()
        {
            CoreGameEventsManager.Publish(this, new ButtonClickEvent(true));
            _selectGenderManager.OnGenderSelected(_matchType, _genderType, _slotIndex, _teamsEditing);
        }
    }
}
