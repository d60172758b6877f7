/*
 * Binds the top bar's buttons, title and flags to TopBarViewModel through attributes: back,
 * instruction and green button clicks go to the model's handlers, and the instruction button's
 * binding also uses _helpButtonVisible. At awake the serialized instruction type and back button
 * are handed to the model before Init; disabling the view clears the model's active indicator.
 */
using MVVM;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Controls
{
	public class TopBarView : View<TopBarViewModel>
    {
        [SerializeField] private UI.EveryDayPoints.InstructionType _instructionType;
        [SerializeField] private bool _enableDefaultBackButtonAction = true;
        [ButtonBind(nameof(TopBarViewModel.OnBackClick))]
        [SerializeField] private Button _backButton;
        [ButtonBind(nameof(TopBarViewModel.OnInstructionClick), nameof(_helpButtonVisible))]
        [SerializeField] private Button _instructionButton;
        [TextBind]
        [SerializeField] private Text _title;
        [SerializeField] private Sprite _mainMenuButtonSprite;
        [SerializeField] private Image _backButtonImage;
        [ButtonBind (nameof(TopBarViewModel.OnGreenButtonClick))]
        [SerializeField] private Button _greenButton;

        [PropertyBind]
        private bool _backButtonToMainMenu { get { return false; } set { if (value) { _backButtonImage.sprite = _mainMenuButtonSprite; } } }
        
        [PropertyBind]
        private bool _helpButtonVisible { get { return false; } set { _instructionButton.enabled = value; } }
        
        [PropertyBind]
        private bool _showGreenButton { get { return false; } set{ _greenButton.gameObject.SetActive(value);} }
        
        protected override void OnAwake()
        {
            base.OnAwake();

            // Set before Init so the model has the instruction type when it starts.
            ViewModel.TypeOfInstruction = _instructionType;
            
            ViewModel.Init(_enableDefaultBackButtonAction, _backButton);
        }
        
        private void OnDisable()
        {
            ViewModel.SetIsActiveIndicator(false);
        }
    }
}
