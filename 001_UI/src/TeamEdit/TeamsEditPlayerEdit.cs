/*
 * One editable player-name row: an input field, a position label and a button whose sprite shows
 * whether the field is being edited. A click on the row or the button records the current text and
 * marks editing. Ending the edit puts that recorded text back if the field was left empty, then
 * raises NameEdited with the field's text, which is how the owning list learns of the change.
 * Update keeps the button sprite in step with the field's focus every frame, so focus decides the
 * sprite more than the click and stop paths do.
 */
using Core;
using Development.Logging;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TeamEdit
{
    public class TeamsEditPlayerEdit : CoreBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Handlers receive the row itself, so one handler can serve many rows and work out which
        /// one changed.
        /// </summary>
        public delegate void OnTeamsEditPlayerNameEdited(TeamsEditPlayerEdit teamsEditPlayerEdit, string newName);

        public event OnTeamsEditPlayerNameEdited NameEdited;

        [SerializeField]
        private Image _buttonImage;
        [SerializeField]
        private Button _editButton;
        [SerializeField]
        private Sprite _editSprite;
        [SerializeField]
        private Sprite _doneSprite;
        [SerializeField]
        private Text _positionText;
        [SerializeField]
        private InputField _input;

        /// <summary>
        /// Text the field held when the current edit began; set in OnPointerClick and put back by
        /// StopInput when the edit leaves the field empty.
        /// </summary>
        private string _oldText;

        private bool _isEdit;

        protected override void OnAwake()
        {
            // Routing the field's end-of-edit signal to StopInput is what restores an emptied name
            // and raises NameEdited.
            _input.onEndEdit.AddListener(delegate (string a)
            {
                StopInput(_input);
            });
        }

        /// <summary>
        /// Acts as a toggle on _isEdit: when not editing it focuses the field and starts editing
        /// through OnPointerClick with no event data; when editing it raises NameEdited straight
        /// away and then deactivates the field.
        /// </summary>
        public void OnDoneBtnClick()
        {
            if (!_isEdit)
            {
                _input.Select();
                OnPointerClick(null);
            }
            else
            {
                InvokeEventEdited();
                _input.DeactivateInputField();
            }
        }

        /// <summary>
        /// Runs every frame, so the sprite follows the field's focus rather than _isEdit.
        /// </summary>
        private void Update()
        {
            if (_input.isFocused)
            {
                ChangeSpriteToEditing();
            }
            else
            {
                ChangeSpriteToNormal();
            }
        }

        /// <summary>
        /// eventData is never read, which is why OnDoneBtnClick can pass null.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            _oldText = _input.text;
            _isEdit = true;
            ChangeSpriteToEditing();
        }

        /// <summary>
        /// Example: a row showing a name that is cleared and left empty gets that name back before
        /// NameEdited fires, so listeners receive the earlier name instead of an empty string.
        /// </summary>
        void StopInput(InputField input)
        {
            if (string.IsNullOrEmpty(input.text))
            {
                input.text = _oldText;
            }
            _isEdit = false;
            ChangeSpriteToNormal();
            InvokeEventEdited();
        }

        void InvokeEventEdited()
        {
            NameEdited?.Invoke(this, GetText());
        }

        void ChangeSpriteToEditing()
        {
            _buttonImage.sprite = _doneSprite;
        }

        void ChangeSpriteToNormal()
        {
            _buttonImage.sprite = _editSprite;
        }

        public void SetText(string text)
        {
            _input.text = text;
        }

        public void SetPosition(string position)
        {
            _positionText.text = position;
        }

        public string GetText()
        {
            return _input.text;
        }
    }
}
