/*
 * A registered view model with private string properties for both teams' names and points, plus a
 * rules field; none of them is set or read here.
 */
using Core.Attributes;
using MVVM;
using Rules;
using UnityEngine;

namespace UI.InGame
{
	[CoreRegister]
	public class InGameScoresViewModel : ViewModelBase
	{
		private readonly GameRulesPoints _gameRulesPoints;
		
		private string _teamUpName { get; set; }

		private string _teamDownName { get; set; }
		
		private string _teamUpPoints { get; set; }

		private string _teamDownPoints { get; set; }
	}
}
