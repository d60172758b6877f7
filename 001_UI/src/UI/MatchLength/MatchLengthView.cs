/*
 * Binds three length-choice buttons and a back button to view model methods given by name in
 * ButtonBind. It also binds three Text labels, through TextBind, to the view model's matching
 * label properties.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.MatchLength
{
	public class MatchLengthView : MVVM.View<MatchLengthViewModel>
    {
	    /// <summary>
	    /// The string must match a method name on MatchLengthViewModel exactly, because the binding
	    /// refers to it only by that name.
	    /// </summary>
	    [SerializeField]
	    [MVVM.ButtonBind("OnShortButtonClick", null)]
	    private Button _shortButton;
        
	    [SerializeField]
	    [MVVM.ButtonBind("OnMediumButtonClick", null)]
	    private Button _mediumButton;
        
	    [SerializeField]
	    [MVVM.ButtonBind("OnRealisticButtonClick", null)]
	    private Button _realisticButton;
	    
	    [SerializeField]
	    [MVVM.ButtonBind("OnBackButtonClick", null)]
	    private Button _backButton;
        
	    [SerializeField]
	    [MVVM.TextBind]
	    private Text _shortLabel;
        
	    [SerializeField]
	    [MVVM.TextBind]
	    private Text _mediumLabel;
        
	    [SerializeField]
	    [MVVM.TextBind]
	    private Text _realisticLabel;
    }
}
