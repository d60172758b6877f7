/*
 * Edits one player's name in an InputField, with a position label and a button whose sprite shows
 * Done while the field has focus and Edit otherwise. Clicking the field or the button stores the
 * current text and enters edit mode. When editing ends, an empty field reverts to the stored text
 * and Ev_NameEdited is raised with the final text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class TeamsEditPlayerEdit : MonoBehaviour, IPointerClickHandler {

    public Image ButtonImage;
    public Button EditButton;
    public Sprite EditSprite;
    public Sprite DoneSprite;
    public Text PositionText;

    public InputField Input;
    private string vrcOldText;
    private bool vrcIsEdit;

    public delegate void OnTeamsEditPlayerNameEdited(TeamsEditPlayerEdit vrpScript, string vrpNewName);
    public event OnTeamsEditPlayerNameEdited Ev_NameEdited;

    void Awake() {
        if (Input == null) {
            Input = gameObject.GetComponent<InputField>();
        }

        // onEndEdit triggers StopInput for every finished edit, whether or not the Done button was
        // used.
        Input.onEndEdit.AddListener((string a) => {
            StopInput(Input);
        });
    }

    /// <summary>
    /// Outside edit mode the button focuses the field and calls OnPointerClick(null) to store the
    /// old text. In edit mode it raises the event and drops focus.
    /// </summary>
    public void OnDoneBtnClick() {
        if (vrcIsEdit == false) {
            Input.Select();
            this.OnPointerClick(null);
        } else {
            //button was clicked
            InvokeEventEdited();

            Input.DeactivateInputField();
        }
    }

    /// <summary>
    /// The sprite is reset every frame from focus, so the sprite changes made elsewhere last only
    /// until the next Update.
    /// </summary>
    void Update() {
        if (Input.isFocused) {
            ChangeSpriteToEditing();
        } else {
            ChangeSpriteToNormal();
        }
    }

    #region Event EditEnd

    private void InvokeEventEdited() {
        if (Ev_NameEdited != null) {
            Ev_NameEdited(this, this.GetText());
        }
    }

    #endregion

    public void OnPointerClick(PointerEventData eventData) {
        vrcOldText = Input.text;
        vrcIsEdit = true;
        ChangeSpriteToEditing();
    }

    private void ChangeSpriteToEditing() {
        ButtonImage.sprite = DoneSprite;
    }

    private void ChangeSpriteToNormal() {
        ButtonImage.sprite = EditSprite;
    }

    private void StopInput(InputField _input) {
        string xText = _input.text;
        // A null or empty entry reverts to the text stored by the last OnPointerClick.
        if (string.IsNullOrEmpty(xText)) {
            _input.text = vrcOldText;
        }

        vrcIsEdit = false;
        ChangeSpriteToNormal();
        // Raised even when the text is unchanged.
        InvokeEventEdited();
    }

    public void SetText(string text) {
        Input.text = text;
    }

    public void SetPosition(string vrpPosition) {
        PositionText.text = vrpPosition;
    }

    public string GetText() {
        return Input.text;
    }
}
