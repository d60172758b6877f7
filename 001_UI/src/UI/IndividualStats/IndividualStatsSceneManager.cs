/*
 * On start, shows the individual stats of either the left or the right team, chosen by a boolean
 * scene parameter.
 */
using Core;
using Core.Attributes;
using Core.Reflection;
using Localization;
using Legacy.TeamsAndContenders.Stats;
using UI.Tutorial;
using UnityEngine;

namespace UI.IndividualStats
{
	public class IndividualStatsSceneManager : CoreBehaviour
	{
		[SerializeField] private IndividualStatsContentManager _individualStatsContentManager;
		
		[CoreInject] private GameTranslator _gameTranslator;
		
		private void Start()
		{
			// The parameter must be a boxed bool or the cast throws. A value of true shows the
			// left team.
			if ((bool) CoreSceneManager.GetParam("keyIndividualStatsForTeamLeft"))
			{
				_individualStatsContentManager.ShowIndividualLeft();
			}
			else
			{
				_individualStatsContentManager.ShowIndividualRight();
			}
		}
	}
}
