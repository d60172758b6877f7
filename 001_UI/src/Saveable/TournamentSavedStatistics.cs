/*
 * Accumulates per-contender statistics for a tournament, together with a flag file name. One
 * SetStatistics overload merges results from contenders who played, updating existing entries by
 * contender id. The other overload adds an entry for each contender in a team's roster.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Saveable
{
	[XmlRoot("TournamentSavedStatistics")]
	public class TournamentSavedStatistics
	{
		[XmlArray("Statistics"), XmlArrayItem("TournamentPlayerStatistics", typeof(TournamentContenderStatistics))]
		public List<TournamentContenderStatistics> TournamentContenderStatistics { get; set; }

		[XmlElement("FlagFileName")]
		public string FlagFileName { get; set; }

		public TournamentSavedStatistics()
		{
			TournamentContenderStatistics = new List<TournamentContenderStatistics>();
		}

		public void SetStatistics(List<GameSaveContenderInfo> contenders, string flagFileName)
		{
			// The flag name is overwritten on every call, so the value from the last call is kept.
			FlagFileName = flagFileName;
			foreach (GameSaveContenderInfo contender in contenders)
			{
				// Matched by contender id: a known contender is updated in place through Modify,
				// and an unknown one gets a new entry. Repeated calls therefore do not create
				// duplicates for the same id.
				TournamentContenderStatistics contenderStatistics = this.TournamentContenderStatistics
					.Find(player => player.ContenderId == contender.Info.Id);
				if (contenderStatistics != null)
				{
					contenderStatistics.Modify(contender);
				}
				else
				{
					this.TournamentContenderStatistics.Add(new TournamentContenderStatistics(contender));
				}
			}
		}

		public void SetStatistics(TeamInfo teamInfo)
		{
			FlagFileName = teamInfo.FlagFileName;
			foreach (KeyValuePair<int, ContenderInfo> contender in teamInfo.Contenders)
			{
				// Adds entries without checking for existing ids, so calling this twice for the
				// same team duplicates every contender.
				this.TournamentContenderStatistics.Add(new TournamentContenderStatistics(contender.Value));
			}
		}
	}
}
