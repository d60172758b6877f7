using System;
using Core;
using Core.Attributes;
using Saveable;
using UI.Stats;
using UnityEngine;

namespace UI.IndividualStats
{
	/// <summary>
	/// The individual statistics of one team of the current match, one row per player over all
	/// sets. The left team is the match's first team.
	/// </summary>
	public class IndividualStatsContentManager : CoreBehaviour
	{
		[SerializeField] private StatsRow[] _statsRows;

		[CoreInject] private GameSaveManager _gameSaveManager;
		[CoreInject] private GameTranslator _gameTranslator;

		public void ShowIndividualLeft()
		{
			GameSaveMatchData match = _gameSaveManager.CurrentGame.Value;
			ShowTeam(match.FirstTeamIsUp ? match.TeamUpInfo : match.TeamDownInfo);
		}

		public void ShowIndividualRight()
		{
			GameSaveMatchData match = _gameSaveManager.CurrentGame.Value;
			ShowTeam(match.FirstTeamIsUp ? match.TeamDownInfo : match.TeamUpInfo);
		}

		private void ShowTeam(GameSaveTeamInfo team)
		{
			int rows = Math.Min(_statsRows.Length, team.Contenders.Count);
			for (int i = 0; i < rows; i++)
			{
				GameSaveContenderInfo contender = team.Contenders[i];
				_statsRows[i].SetDataAllSets(contender.Info.Name,
					_gameTranslator.Translate(contender.Info.GetDisplayShortPositionTag()), contender.StatisticsData);
			}
		}
	}
}
