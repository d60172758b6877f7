/*
 * Describes one national team loaded from XML and applies the player's saved edits on top of it.
 * Init must run once after deserialization: it parses uniform colours, builds the Contenders
 * dictionary from the original players, then loads the save record 'Team'+Id, or creates and
 * stores an empty one when none exists. TeamInfoSave keeps only the fields a player changed,
 * flagged per contender. OnSavedDataLoaded copies those flagged fields onto the working
 * contenders.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Core.Collections;
using UnityEngine;
using Gender;

namespace Saveable
{
	[XmlRoot("team")]
	public class TeamInfo
	{
		[XmlElement("id")]
		public int Id { get; set; }

		[XmlElement("type")]
		public TeamType TeamType { get; set; }

		[XmlArray("Competitions")]
		[XmlArrayItem("CompetitionInfo", typeof(TeamCompetition))]
		public List<TeamCompetition> CompetitionTeams { get; set; }

		[XmlElement("flagFileName")]
		public string FlagFileName { get; set; }

		[XmlElement("genderType")]
		public GenderType GenderType { get; set; }

		[XmlElement("namePL")]
		public string PolishName { get; set; }
		
		[XmlElement("nameENG")]
		public string EnglishName { get; set; }
		
		[XmlElement("uniform", typeof(TeamUniformColors))]
		public TeamUniformColors Colors { get; set; }
		
		[XmlElement("TeamStrengthInfo")]
		public TeamStrength Strength { get; set; }
		
		[XmlArray("players")]
		[XmlArrayItem("player", typeof(ContenderInfo))]
		public List<ContenderInfo> ContendersOriginal { get; set; }
		
		/// <summary>
		/// Working contenders keyed by Id. Edits land here, while ContendersOriginal keeps the XML
		/// values that RestoreDefaults copies back.
		/// </summary>
		[XmlIgnore]
		public Dictionary<int, ContenderInfo> Contenders { get; set; }
 		
		[XmlIgnore]
		public GenderPassValuesBase PassValues { get; set; }

		[XmlIgnore] 
		public GameSaver.SaveRecord<TeamInfoSave> Saving;
		
		/// <summary>
		/// The dictionary must exist before the save record is handled, because both the
		/// TeamInfoSave constructor and OnSavedDataLoaded read Contenders.
		/// </summary>
		public TeamInfo Init()
		{
			Colors.InitColors();
			InitDictionary();
			PassValues = GenderType.ToPassValues();
			Saving = new GameSaver.SaveRecord<TeamInfoSave>("Team"+Id);
			Saving.Load();
			if (Saving.Value == null)
			{
				Saving = new GameSaver.SaveRecord<TeamInfoSave>("Team" + Id , new TeamInfoSave(this));
				Saving.Save();
			}
			else
			{
				OnSavedDataLoaded();
			}

			return this;
		}

		
		/// <summary>
		/// Records only the new name, and only in the in-memory save record, then reapplies every
		/// saved override.
		/// </summary>
		public void OnPlayerNameChanged(ContenderInfo contender)
		{
			Saving.Value.AddOrChangeContender(contender, true, false, false);
			OnSavedDataLoaded();
		}

		/// <summary>
		/// Copies each original's values back onto its working contender, empties the save record
		/// and writes it, so later loads apply no overrides.
		/// </summary>
		public void RestoreDefaults()
		{
			foreach (var item in ContendersOriginal)
			{
				if (GetContender(item.Id, out var contender2))
				{
					contender2.SetValuesFrom(item);
				}
			}
			
			Saving.Value.RestoreDefaults();
			Saving.Save();
		}

		/// <summary>
		/// Each original is set up for the team's gender before a new ContenderInfo is built from
		/// it for the dictionary.
		/// </summary>
		void InitDictionary()
		{
			Contenders = new Dictionary<int, ContenderInfo>(ContendersOriginal.Count);
			foreach (var contender in ContendersOriginal)
			{
				contender.Init(GenderType);
				Contenders.AddIfNotExists(contender.Id,new ContenderInfo(contender));
			}

		}

		/// <summary>
		/// Only fields whose Modified flag is set replace the working values. Saved entries whose
		/// Id matches no contender in this team are ignored.
		/// </summary>
		void OnSavedDataLoaded()
		{
			foreach (var contenderSave in Saving.Value.Contenders)
			{
				if (GetContender(contenderSave.Id, out var contender2))
				{
					if (contenderSave.NameModified)
					{
						contender2.Name = contenderSave.Name;
					}
					if (contenderSave.StartingPositionModified)
					{
						contender2.StartingPosition = contenderSave.StartingPosition;
					}

					if (contenderSave.HairColorModified)
					{
						contender2.ContenderVisualization.HexHair = contenderSave.HairColorHex;
					}
				}
			}
		}
	
		public ContenderInfo GetPlayerWithId(int id)
		{
			return Contenders.GetIfExists(id);
		}

		bool GetContender(int id, out ContenderInfo value)
		{
			return Contenders.TryGetValue(id, out value);
		}
		
		/// <summary>
		/// True only when the team type matches and the team has an entry for that competition.
		/// </summary>
		public bool IsTeamOfTypeAndForCompetition(TeamType teamType, Rules.CompetitionType competitionType)
		{
			if (TeamType != teamType) return false;
			return GetCompetitionForType(competitionType) != null;
		}
		
		public TeamCompetition GetCompetitionForType(Rules.CompetitionType competitionType)
		{
			return CompetitionTeams.Find(c => c.CompetitionType == competitionType);
		}

		public bool IsAtStartingPosition(Rules.CompetitionType competitionType, int position)
		{
			var v = GetCompetitionForType(competitionType);
			if (v == null) return false;
			return v.PositionGroup == position;
		}
	
	}

	/// <summary>
	/// Saved overrides for one team: a list that goes to XML, plus a dictionary by Id that is not
	/// serialized and is rebuilt only by the TeamInfo-based constructor.
	/// </summary>
	[Serializable]
	[XmlRoot("TeamInfoSave")]
	public class TeamInfoSave
	{
		[XmlAttribute]
		public int Id { get; set; }
		[XmlAttribute]
		public int Version { get; set; }
		[XmlArray("Cotnenders")]
		[XmlArrayItem("ContendersOriginal", typeof(ContenderInfoSave))]
		public List<ContenderInfoSave> Contenders { get; set; }
		[XmlIgnore]
		public Dictionary<int, ContenderInfoSave> ContendersDictionary = new Dictionary<int, ContenderInfoSave>(12);

		public TeamInfoSave()
		{
			
		}

		public TeamInfoSave(TeamInfo info)
		{
			Id = info.Id;
			Contenders = new List<ContenderInfoSave>(info.Contenders.Count);
			Version = 2000000;
			InitDictionary();
		}

		public void RestoreDefaults()
		{
			Version = 2000000;
			Contenders.Clear();
			ContendersDictionary.Clear();
		}
		
		/// <summary>
		/// Capacity follows the list count, or 12 when the list is null. Dictionary.Add throws if
		/// two saved entries share an Id.
		/// </summary>
		void InitDictionary()
		{
			ContendersDictionary = new Dictionary<int, ContenderInfoSave>(Contenders?.Count ?? 12);
			if (Contenders != null && Contenders.Count > 0)
			{
				foreach (var contender in Contenders)
				{
					ContendersDictionary.Add(contender.Id,contender);
				}
			}
		}

		/// <summary>
		/// Adds a missing entry to both the dictionary and the list so they stay in step, then
		/// copies only the requested fields. A Modified flag, once set, is not cleared here.
		/// </summary>
		public void AddOrChangeContender(ContenderInfo contender, bool nameModified, bool startingPositionModified, bool hairColorModified)
		{
			var contenderSave = ContendersDictionary.GetIfExists(contender.Id);
			if (contenderSave == null)
			{
				contenderSave = new ContenderInfoSave() { Id = contender.Id};
				ContendersDictionary.Add(contenderSave.Id,contenderSave);
				Contenders.Add(contenderSave);
			}
			if (nameModified)
			{
				contenderSave.Name = contender.Name;
				contenderSave.NameModified = true;
			}

			if (startingPositionModified)
			{
				contenderSave.StartingPosition = contender.StartingPosition;
				contenderSave.StartingPositionModified = true;
			}

			if (hairColorModified)
			{
				contenderSave.HairColorHex = contender.ContenderVisualization.HexHair;
				contenderSave.HairColorModified = true;
			}
		}
	}
}
