/*
 * Loads the full team catalogue. The TeamsList resource names one XML file per team; each file
 * under XML/Teams is deserialized and initialised. The teams are collected into a dictionary by Id
 * and into a list sorted by Id.
 */
using Core.Collections;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Gender;
using UnityEngine;

namespace Saveable
{
	[XmlRoot("TeamList")]
	public class TeamList
	{
		[XmlArray("Teams")]
		[XmlArrayItem("Team", typeof(TeamListInfo))]
		public List<TeamListInfo> TeamsFileNames { get; set; }
		
		[XmlIgnore] 
		public Dictionary<long,TeamInfo> Teams { get; set; }
		[XmlIgnore] 
		public List<TeamInfo> InternationalTeams { get; set; }

		/// <summary>
		/// The XmlIgnore collections come back null from deserialization, so this must run before
		/// any team is added.
		/// </summary>
		public void Assert()
		{
			if (Teams == null)
			{
				Teams = new Dictionary<long, TeamInfo>();
			}
			if (InternationalTeams == null)
			{
				InternationalTeams = new List<TeamInfo>();
			}
		}
		
		public static TeamList LoadAllTeams()
		{
			var record = (TeamList)new GameSaver.SaveRecord<TeamList>((TextAsset)UnityEngine.Resources.Load("XML/TeamsList", typeof(TextAsset)));
			record.Assert();
			foreach (var fileName in record.TeamsFileNames)
			{
				var team = LoadTeam(fileName.FileName);
				record.AddTeamToData(team);
			}
			record.InternationalTeams.Sort((x, y) => x.Id.CompareTo(y.Id));
			return record;
		}

		static TeamInfo LoadTeam(string fileName)
		{
			return ((TeamInfo)new GameSaver.SaveRecord<TeamInfo>((TextAsset)UnityEngine.Resources.Load("XML/Teams/"+fileName, typeof(TextAsset)))).Init();
		}
		
		/// <summary>
		/// A team whose Id is already present is skipped, so the first file loaded wins.
		/// </summary>
		void AddTeamToData(TeamInfo team)
		{
			if (!Teams.ContainsKey(team.Id))
			{
				Teams.Add(team.Id,team);
				InternationalTeams.Add(team);
			}
		}
	}
	
	[XmlRoot("Team")]
	public class TeamListInfo
	{ 
		[XmlAttribute("FileName")]
		public string FileName { get; set; }
	}
}
