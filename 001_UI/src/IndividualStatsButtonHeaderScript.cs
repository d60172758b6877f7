/*
 * Shows a translated, optionally upper-cased title on a stats header button. On click it plays a
 * sound and raises an event that passes this script, so listeners can tell which header was
 * pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class IndividualStatsButtonHeaderScript : MonoBehaviour {
	//Public Var
	public delegate void OnIndividualStatsButtonHeaderClicked(IndividualStatsButtonHeaderScript vrpScript);
	public Text Title;
	public Button ButtonBackground;
	//Private Var
	OnIndividualStatsButtonHeaderClicked evClicked;
	//Public Func
	public event OnIndividualStatsButtonHeaderClicked Ev_Clicked {
		add {
			evClicked += value;
		}
		remove {
			evClicked -= value;
		}
	}
	
	public void SetTextTranslation(string vrpTranslation, bool vrpToUpper) {
		TextManager lTextManager = (TextManager) SceneLoader.GetParams("keyTextManager");
		string lrsMessage = lTextManager.Get(vrpTranslation);
		if(vrpToUpper) {
			lrsMessage = lrsMessage.ToUpper();
		}
		Title.text = lrsMessage;
	}
	
	public void SetSelected(bool vrpSelected) {
		// A selected header is made non-interactable, so it cannot be clicked again until it is
		// deselected.
		ButtonBackground.interactable = (vrpSelected == false);
	}
	//Click Action
	public void OnButtonClicked() {
		MenuSoundManager.PlayBtnClick(true);
		// With no subscriber the delegate is null, so this check skips raising the event.
		if(evClicked != null) { 
			evClicked(this);
		}
	}
}
