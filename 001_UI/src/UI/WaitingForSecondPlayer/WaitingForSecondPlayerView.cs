/*
 * Binds the waiting-for-opponent screen to its view model. Player names and team panels are filled
 * from bound properties, and the Ready button is tied to the model's OnReady and CanClickReady.
 * While clicking is not allowed, the button shows a translated wait text with animated dots.
 */
using System.Collections;
using Core.Attributes;
using MVVM;
using Saveable;
using UI.BeforeMatchSummary;
using UnityEngine;
using UnityEngine.UI;
using VolleyballChampionshipsMultiCommonTypes;

namespace UI.WaitingForSecondPlayer
{
	public class WaitingForSecondPlayerView : View<WaitingForSecondPlayerViewModel>
	{
		[SerializeField] private bool _debug = false;

		private const string WAITING_BUTTON_KEY = "PLEASE_WAIT";
		private const string READY_BUTTON_KEY = "READY";

		private string _readyButtonText;

		[SerializeField] [ButtonBind("OnReady", "CanClickReady")] private Button _readyButton;

		[SerializeField] [TextBind] private Text _bottomPlayerName;
		[SerializeField] [TextBind] private Text _topPlayerName;

		[CoreInject] private GameTranslator _gameTranslator;

		[SerializeField] private TeamPanel _bottomTeamPanel;
		[SerializeField] private TeamPanel _topTeamPanel;

		/// <summary>
		/// Write-only binding: the getter returns a placeholder, and the setter passes the value
		/// straight to the team panel.
		/// </summary>
		[PropertyBind] private TeamInfo _bottomTeamInfo
		{
			get => null;
			set => _bottomTeamPanel.SetTeamInfoScript(value, false);
		}

		[PropertyBind] private TeamInfo _topTeamInfo
		{
			get => null;
			set => _topTeamPanel.SetTeamInfoScript(value, false);
		}

		[PropertyBind] private bool _bottomTeamReady
		{
			get => false;
			set => _bottomTeamPanel.SetReady(value);
		}

		[PropertyBind] private bool _topTeamReady
		{
			get => false;
			set => _topTeamPanel.SetReady(value);
		}

		private bool _canClickReady;

		[PropertyBind]
		private bool CanClickReady
		{
			get => _canClickReady;
			set
			{
				_canClickReady = value;
				// Enabling the button stops the dot animation; the loop would also end on its own
				// once _canClickReady is true.
				if (value)
				{
					StopAllCoroutines();
				}

				_readyButtonText = value
					? _gameTranslator.Translate(READY_BUTTON_KEY)
					: _gameTranslator.Translate(WAITING_BUTTON_KEY);
				_readyButton.SetText(_readyButtonText);
				if (!value)
				{
					StartCoroutine(AnimateReadyButtonWaiting());
				}
			}
		}

		/// <summary>
		/// Every 0.45 s appends one to three dots to the stored text, until CanClickReady becomes
		/// true.
		/// </summary>
		private IEnumerator AnimateReadyButtonWaiting()
		{
			int dots = 0;
			while (!_canClickReady)
			{
				yield return new WaitForSeconds(0.45f);
				_readyButton.SetText(_readyButtonText + GetDots(dots++));
			}
		}

		private string GetDots(int dots)
		{
			// Cycles by remainder: dots values of 0, 1, 2 and 3 give ".", "..", "..." and "."
			// again.
			switch (dots % 3)
			{
				case 0:
					return ".";
				case 1:
					return "..";
				default:
					return "...";
			}
		}
	}
}
