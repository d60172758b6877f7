/*
 * Pre-match screen view whose label, two buttons and loading panel are bound to
 * BeforeMatchViewModel through the binding attributes.
 */
using System;
using MVVM;
using UI.Popups;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UI.BeforeMatchSummary {
	public class BeforeMatchView : View<BeforeMatchViewModel> {
		[SerializeField]
		[TextBind]
		private Text _matchNameLabel;
		[SerializeField]
		private TeamPanel _teamLeft;
		[SerializeField]
		private TeamPanel _teamRight;
		[SerializeField]
		private GameObject _loadingPanel;
		[SerializeField]
		[ButtonBind("OnTrainingButtonClick")]
		private Button _trainingButton;
		[SerializeField]
		[ButtonBind("OnChooseCompositionClick")]
		private Button _compositionButton;


		void Start() {
			// The view model gets the two team panels here, in Start, after the serialized
			// references are set.
			ViewModel.Initialize(_teamLeft, _teamRight);
		}

		[PropertyBind]
		private bool _loadingPanelVisibility {
			get {
				return false;
			}
			// Setting the bound value shows or hides the loading panel object.
			set {
				_loadingPanel.SetActive(value);
			}
		}
	}
}
