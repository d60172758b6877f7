/*
 * Private text and image fields for both teams' names, points and set indicators; nothing here
 * assigns or reads them.
 */
using MVVM;
using UnityEngine;
using UnityEngine.UI;

namespace UI.InGame
{
	public class InGameScoresView : View<InGameScoresViewModel>
	{
		private Text _teamUpName;

		private Text _teamDownName;

		private Text _teamUpPoints;

		private Text _teamDownPoints;

		private Image[] _teamUpSetsIndicator;
		
		private Image[] _teamDownSetsIndicator;
	}
}
