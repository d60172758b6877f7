/*
 * Defines the XML-serializable records for a team's saved player edits and a team's competition
 * placement, plus extension methods that map each competition type to its text tags, images and
 * display rules. A TeamInfoSavedScript holds its players both as a serialized list and as an
 * unserialized dictionary keyed by player id. Init must run after loading or creation, because
 * AddOrChangePlayer and RestoreDefaults use the dictionary without creating it.
 * InitWithStartingData covers a new team, and Init alone covers a deserialized one.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

// ======================================================================
[XmlRoot("Player")]
public class PlayerInfoSavedScript
{
	/// <summary>
	/// XmlSerializer needs a public parameterless constructor to build instances while reading.
	/// </summary>
	public PlayerInfoSavedScript()
	{
	}

	/// <summary>
	/// Player id, used as the dictionary key in TeamInfoSavedScript.
	/// </summary>
	[XmlAttribute("id")]
	public long Pr_Id
	{
		get;
		set;
	}

	[XmlAttribute("Name")]
	public string Pr_Name
	{
		get;
		set;
	}

	/// <summary>
	/// Set to true only when a name edit was stored; the stored name is meant to be applied only
	/// when this flag is on.
	/// </summary>
	[XmlAttribute("NameModified")]
	public bool Pr_NameModified
	{
		get;
		set;
	}

	[XmlAttribute("startingPosition")]
	public En_StartingPosition Pr_StartingPosition
	{
		get;
		set;
	}

	/// <summary>
	/// Same role as the name flag, but for the stored starting position.
	/// </summary>
	[XmlAttribute("StartingPositionModified")]
	public bool Pr_StartingPositionModified
	{
		get;
		set;
	}
}

// ======================================================================
[XmlRoot("CompetitionInfo")]
public class TeamCompetitionInfo
{
	/// <summary>
	/// Parameterless constructor required by XmlSerializer.
	/// </summary>
	public TeamCompetitionInfo()
	{
	}

	[XmlAttribute("type")]
	public En_TeamCompetitionType Pr_CompetitionType
	{
		get;
		set;
	}

	/// <summary>
	/// Stored as an int attribute, not as a text name.
	/// </summary>
	[XmlAttribute("group")]
	public int Pr_CompetitionGroupName
	{
		get;
		set;
	}

	[XmlAttribute("position")]
	public int Pr_PositionGroup
	{
		get;
		set;
	}
}

// ----------------------------------------------------------------------
public static class TeamCompetitionTypeExt
{
	/// <summary>
	/// Returns a translation tag rather than display text; any type not matched here, including
	/// future enum values, gets an empty string.
	/// </summary>
	public static string GetCompetitionDisplayTag(this En_TeamCompetitionType vrpType)
	{
		if (vrpType == En_TeamCompetitionType.CEV)
		{
			return "TEAM_COMPETITION_TYPE_CEV";
		}
		else if (vrpType == En_TeamCompetitionType.PlusLiga)
		{
			return "TEAM_COMPETITION_TYPE_PLUSLIGA";
		}
		else if (vrpType == En_TeamCompetitionType.QuickMatch)
		{
			return "TEAM_COMPETITION_TYPE_QUICKMATCH";
		}
		else if (vrpType == En_TeamCompetitionType.NationsCup)
		{
			return "TEAM_COMPETITION_TYPE_NATIONS_CUP";
		}
		else if (vrpType == En_TeamCompetitionType.WorldChampionship2018)
		{
			return "TEAM_COMPETITION_TYPE_WORLD_CHAMPIONSHIP_2018";
		}

		return string.Empty;
	}

	/// <summary>
	/// Same as GetCompetitionDisplayTag except NationsCup and WorldChampionship2018, which get
	/// their _FINAL tag variants.
	/// </summary>
	public static string GetCompetitionFinalDisplayTag(this En_TeamCompetitionType vrpType)
	{
		if (vrpType == En_TeamCompetitionType.CEV)
		{
			return "TEAM_COMPETITION_TYPE_CEV";
		}
		else if (vrpType == En_TeamCompetitionType.PlusLiga)
		{
			return "TEAM_COMPETITION_TYPE_PLUSLIGA";
		}
		else if (vrpType == En_TeamCompetitionType.QuickMatch)
		{
			return "TEAM_COMPETITION_TYPE_QUICKMATCH";
		}
		else if (vrpType == En_TeamCompetitionType.NationsCup)
		{
			return "TEAM_COMPETITION_TYPE_NATIONS_CUP_FINAL";
		}
		else if (vrpType == En_TeamCompetitionType.WorldChampionship2018)
		{
			return "TEAM_COMPETITION_TYPE_WORLD_CHAMPIONSHIP_2018_FINAL";
		}

		return string.Empty;
	}

	/// <summary>
	/// Only CEV, NationsCup and WorldChampionship2018 have an image; QuickMatch, PlusLiga and any
	/// other type return an empty string.
	/// </summary>
	public static string GetCompetitionImagePath(this En_TeamCompetitionType vrpType)
	{
		if (vrpType == En_TeamCompetitionType.CEV)
		{
			return Constants.GetCompetitionTypeImagePath("menu_select_tournament_levp_resize");
		}
		else if (vrpType == En_TeamCompetitionType.NationsCup)
		{
			return Constants.GetCompetitionTypeImagePath("menu_select_tournament_nations_cup_resize");
		}
		else if (vrpType == En_TeamCompetitionType.WorldChampionship2018)
		{
			return Constants.GetCompetitionTypeImagePath("menu_select_tournament_it-bul-2018_resize");
		}

		return string.Empty;
	}

	/// <summary>
	/// True only for CEV and WorldChampionship2018; every other type falls through to false.
	/// </summary>
	public static bool IsOfficial(this En_TeamCompetitionType vrpType)
	{
		if (vrpType == En_TeamCompetitionType.CEV)
		{
			return true;
		}
		else if (vrpType == En_TeamCompetitionType.NationsCup)
		{
			return false;
		}
		else if (vrpType == En_TeamCompetitionType.WorldChampionship2018)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// NationsCup is the only type that hides the stadium name.
	/// </summary>
	public static bool CanDisplayStadiumName(this En_TeamCompetitionType vrpType)
	{
		if (vrpType == En_TeamCompetitionType.NationsCup)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// CEV, QuickMatch, PlusLiga and any unmatched type all share the same final logo.
	/// </summary>
	public static string GetFinalSceneFinalIndicatorImagePath(this En_TeamCompetitionType vrpType)
	{
		if (vrpType == En_TeamCompetitionType.CEV || vrpType == En_TeamCompetitionType.QuickMatch || vrpType == En_TeamCompetitionType.PlusLiga)
		{
			return Constants.GetFinalSceneIndicatorImagePath("final_krakow_logo");
		}
		else if (vrpType == En_TeamCompetitionType.NationsCup)
		{
			return Constants.GetFinalSceneIndicatorImagePath("final_default_final_logo");
		}
		else if (vrpType == En_TeamCompetitionType.WorldChampionship2018)
		{
			return Constants.GetFinalSceneIndicatorImagePath("final_torino_logo");
		}

		return Constants.GetFinalSceneIndicatorImagePath("final_krakow_logo");
	}

	/// <summary>
	/// Matches GetFinalSceneFinalIndicatorImagePath for every type except NationsCup, which uses a
	/// separate third-place logo.
	/// </summary>
	public static string GetFinalSceneThirdPlaceIndicatorImagePath(this En_TeamCompetitionType vrpType)
	{
		if (vrpType == En_TeamCompetitionType.CEV || vrpType == En_TeamCompetitionType.QuickMatch || vrpType == En_TeamCompetitionType.PlusLiga)
		{
			return Constants.GetFinalSceneIndicatorImagePath("final_krakow_logo");
		}
		else if (vrpType == En_TeamCompetitionType.NationsCup)
		{
			return Constants.GetFinalSceneIndicatorImagePath("final_default_third_place_logo");
		}
		else if (vrpType == En_TeamCompetitionType.WorldChampionship2018)
		{
			return Constants.GetFinalSceneIndicatorImagePath("final_torino_logo");
		}

		return Constants.GetFinalSceneIndicatorImagePath("final_krakow_logo");
	}
}

// ----------------------------------------------------------------------
[XmlRoot("Team")]
public class TeamInfoSavedScript
{
	// C-tor
	public TeamInfoSavedScript()
	{
	}

	[XmlAttribute("id")]
	public long Pr_Id
	{
		get;
		set;
	}

	/// <summary>
	/// Stamped with CurrentVersion.versionCode on creation and on reset.
	/// </summary>
	[XmlAttribute("version")]
	public long Pr_Version
	{
		get;
		set;
	}

	[XmlArray("Players")]
	[XmlArrayItem("Player", typeof(PlayerInfoSavedScript))]
	public List<PlayerInfoSavedScript> Pr_Players
	{
		get;
		set;
	}

	/// <summary>
	/// Not written to XML; rebuilt from Pr_Players by Init and kept in step with the list by
	/// AddOrChangePlayer.
	/// </summary>
	[XmlIgnore]
	public Dictionary<long, PlayerInfoSavedScript> Pr_PlayersDictionary
	{
		get;
		set;
	}

	/// <summary>
	/// Starts a team from scratch with an empty player list, then builds the empty lookup.
	/// </summary>
	public void InitWithStartingData(TeamInfoScript vrpTeam)
	{
		Pr_Id = vrpTeam.Pr_Id;
		Pr_Players = new List<PlayerInfoSavedScript>();
		Pr_Version = CurrentVersion.versionCode;

		Init();
	}

	public void Init()
	{
		Pr_PlayersDictionary = new Dictionary<long, PlayerInfoSavedScript>();
		// A null or empty list leaves the dictionary empty but non-null, so later lookups still
		// work.
		if (Pr_Players != null && Pr_Players.Count > 0)
		{
			foreach (PlayerInfoSavedScript vrcPlayer in Pr_Players)
			{
				// With duplicate ids the first entry wins; later duplicates stay in the list but
				// cannot be reached through the dictionary.
				if (!Pr_PlayersDictionary.ContainsKey(vrcPlayer.Pr_Id))
				{
					Pr_PlayersDictionary.Add(vrcPlayer.Pr_Id, vrcPlayer);
				}
			}
		}
	}

	/// <summary>
	/// Merges one player's edits into the saved record: it finds or creates the entry, then copies
	/// only the fields whose flag is true.
	/// </summary>
	public void AddOrChangePlayer(PlayerInfoScript vrpPlayer, bool vrpNameModified, bool vrpStartingPositionModified)
	{
		// znajdowanie lub tworzenie gracza:
		PlayerInfoSavedScript mPlayerInfoSaved = null;
		if (Pr_PlayersDictionary.ContainsKey(vrpPlayer.Pr_Id))
		{
			mPlayerInfoSaved = Pr_PlayersDictionary[vrpPlayer.Pr_Id];
		}
		else
		{
			// A new entry goes into both the dictionary and the list, so the list, which is the
			// part saved to XML, includes it.
			mPlayerInfoSaved = new PlayerInfoSavedScript();
			mPlayerInfoSaved.Pr_Id = vrpPlayer.Pr_Id;

			Pr_PlayersDictionary.Add(mPlayerInfoSaved.Pr_Id, mPlayerInfoSaved);
			Pr_Players.Add(mPlayerInfoSaved);
		}

		// Flags are only ever set to true here, never cleared. For example, calling with (p, true,
		// false) stores the name and leaves the position at its default with its flag false.
		if (vrpNameModified)
		{
			mPlayerInfoSaved.Pr_Name = vrpPlayer.Pr_Name;
			mPlayerInfoSaved.Pr_NameModified = true;
		}
		if (vrpStartingPositionModified)
		{
			mPlayerInfoSaved.Pr_StartingPosition = vrpPlayer.Pr_StartingPosition;
			mPlayerInfoSaved.Pr_StartingPositionModified = true;
		}
	}

	/// <summary>
	/// Empties both collections without recreating them and restamps the version.
	/// </summary>
	public void RestoreDefaults()
	{
		Pr_Version = CurrentVersion.versionCode;
		Pr_Players.Clear();
		Pr_PlayersDictionary.Clear();
	}
}
