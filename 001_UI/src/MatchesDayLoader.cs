/*
 * Reads the XML/MatchesDayData text resource into match days: the group phase first, then
 * playoffs, quarter finals, semi finals and final. The returned list is therefore ordered by
 * phase, and by document order within a phase. Each child of a phase element becomes one MatchDay
 * tagged with that phase, holding its date, its matches and their kick-off times. Group-phase
 * matches name their teams by id, while knockout matches name them by group and group position. A
 * load failure is logged and leaves an empty document, so every phase contributes nothing.
 */
using System.Globalization;
using System;
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class MatchesDayLoader
{
	private static string PHASE_GROUP_NODE = "phase_group";
	private static string PLAYOFFS_NODE = "playoffs";
	private static string QUARTER_FINALS_NODE = "quarter_finals";
	private static string SEMI_FINALS_NODE = "semi_finals";
	private static string FINAL_NODE = "final";
	private static string MATCH_DAY_NODE = "match_day";
	private static string MATCH_NODE = "match";

	private static string GROUP_NODE = "group";
	private static string DATE_NODE = "date";
	private static string TIME_NODE = "time";
	private static string ID_NODE = "id";

	private static string STADIUM_ID = "stadiumId";
	private static string CITY_NODE = "city";
	private static string OPEN_MATCH = "isOpenMatch";
	private static string TEAM_A_ID_NODE = "teamAId";
	private static string TEAM_B_ID_NODE = "teamBId";
	private static string TEAM_A_GROUP = "teamAGroup";
	private static string TEAM_B_GROUP = "teamBGroup";
	private static string TEAM_A_GROUP_POSITION = "teamAScoreGroupPosition";
	private static string TEAM_B_GROUP_POSITION = "teamBScoreGroupPosition";


	public static List<MatchDay> LoadMatchesDayFromXML()
	{
		List<MatchDay> tmpList = new List<MatchDay> (64);
		TextAsset textAsset = (TextAsset)UnityEngine.Resources.Load("XML/MatchesDayData");
		XmlDocument xmlDoc = new XmlDocument();

		try
		{
			xmlDoc.LoadXml(textAsset.text);
		}
		catch(Exception ex)
		{
			Debug.LogError("XML loading failed(MatchesDayData.xml): " + ex.Message);
		}

		tmpList.AddRange( LoadMatchesDayForGroupPhase (xmlDoc) );

		tmpList.AddRange( LoadMatchesDayForPlayoffs (xmlDoc, PLAYOFFS_NODE, En_TournamentPhase.Playoffs ) );
		tmpList.AddRange( LoadMatchesDayForPlayoffs (xmlDoc, QUARTER_FINALS_NODE, En_TournamentPhase.Quarterfinals ) );
		tmpList.AddRange( LoadMatchesDayForPlayoffs (xmlDoc, SEMI_FINALS_NODE, En_TournamentPhase.Semifinals ) );
		tmpList.AddRange( LoadMatchesDayForPlayoffs (xmlDoc, FINAL_NODE, En_TournamentPhase.Final ) );

		return tmpList;
	}

	/// <summary>
	/// Shared by the four knockout phases: vrpRootNodeName selects the phase element and vrpPhase
	/// is stamped on every day read from it.
	/// </summary>
	private static List<MatchDay> LoadMatchesDayForPlayoffs(XmlDocument vrpXmlDoc, string vrpRootNodeName, En_TournamentPhase vrpPhase)
	{
		List<MatchDay> tmpList = new List<MatchDay> (64);
		XmlNodeList playoffsNodes = vrpXmlDoc.GetElementsByTagName(vrpRootNodeName);

		// If the tag appears more than once, the days from each occurrence are appended in
		// document order.
		foreach (XmlNode playoffsNode in playoffsNodes)
		{
			XmlNodeList nodeList = playoffsNode.ChildNodes;

			foreach (XmlNode n in nodeList) 
			{
				// wszystkie match daye zawarte w playoffach
				MatchDay matchDay = new MatchDay();
				// Every child node of the phase element is read as a match day without checking
				// its name.
				matchDay.Pr_Phase = vrpPhase;
				XmlNodeList matchDayNodesChild = n.ChildNodes;

				foreach (XmlNode m in matchDayNodesChild) 
				{
					if (m.Name.Equals (DATE_NODE)) 
					{
						// The day's date must be in exactly year-month-day form, parsed with the
						// invariant culture; any other layout throws FormatException.
						DateTime dateMatchDay = DateTime.ParseExact (m.InnerText, "yyyy-MM-dd", CultureInfo.InvariantCulture);
						matchDay.Pr_Date = dateMatchDay;
					}
					else if (m.Name.Equals (MATCH_NODE)) 
					{
						PlayoffsMatchDay match = new PlayoffsMatchDay();
						XmlNodeList playoffNodesChild = m.ChildNodes;

						foreach (XmlNode p in playoffNodesChild) 
						{
							if (p.Name.Equals (ID_NODE)) 
							{
								int id = byte.Parse (p.InnerText);
								match.Pr_MatchId = id;
							}
							else if( p.Name.Equals(STADIUM_ID) )
							{
								int id = byte.Parse(p.InnerText);
								match.Pr_StadiumId = id;
							}
							else if (p.Name.Equals (TIME_NODE)) 
							{
								// Only hour and minute are kept, and they go to the match day
								// rather than the match, in the order the time elements appear;
								// for example 18:30 adds 18 and 30.
								DateTime dateMatchTime = DateTime.ParseExact (p.InnerText, "HH:mm", CultureInfo.InvariantCulture);
								matchDay.AddMatchDateTime(dateMatchTime.Hour, dateMatchTime.Minute);
							}
							else if (p.Name.Equals (CITY_NODE)) 
							{
								string city = p.InnerText;
								match.Pr_City = city;
							}
							else if( p.Name.Equals ( TEAM_A_GROUP_POSITION ) )
							{
								// The group position is read as a byte, so it must be 0..255.
								int matchType = byte.Parse ( p.InnerText );
								match.Pr_TeamAScoreGroupPosition = matchType;
							}
							else if (p.Name.Equals (TEAM_B_GROUP_POSITION)) 
							{
								int matchType = byte.Parse (p.InnerText);
								match.Pr_TeamBScoreGroupPosition = matchType;
							}
							else if (p.Name.Equals (TEAM_A_GROUP)) 
							{
								string groupId = p.InnerText;
								match.Pr_TeamAGroup = groupId;
							}
							else if (p.Name.Equals (TEAM_B_GROUP)) 
							{
								string groupId = p.InnerText;
								match.Pr_TeamBGroup = groupId;
							}

						}

						// A match is added to the day only after all its children are read, so the
						// order of its other children does not matter.
						matchDay.AddMatch ( match );
					}
				}

				tmpList.Add (matchDay);
			}
		}

		return tmpList;
	}
		
	/// <summary>
	/// Reads the phase_group days. Unlike the knockout reader, it also takes each day's group id,
	/// and each match carries team ids and an open-match flag.
	/// </summary>
	private static List<MatchDay> LoadMatchesDayForGroupPhase(XmlDocument vrpXmlDoc)
	{
		List<MatchDay> tmpList = new List<MatchDay> (64);
		XmlNodeList groupPhaseNodes = vrpXmlDoc.GetElementsByTagName ( PHASE_GROUP_NODE );

		foreach (XmlNode groupPhaseNode in groupPhaseNodes)
		{
			XmlNodeList nodeList = groupPhaseNode.ChildNodes;	

			foreach (XmlNode n in nodeList) 
			{
				// wszystkie match daye zawarte w phaze_group
				MatchDay matchDay = new MatchDay();
				matchDay.Pr_Phase = En_TournamentPhase.Group;
				XmlNodeList matchDayNodesChild = n.ChildNodes;

				foreach (XmlNode m in matchDayNodesChild) 
				{
					if ( m.Name.Equals ( GROUP_NODE ) ) 
					{
						string groupId =  m.InnerText;
						// If a day has several group elements, the last one wins.
						matchDay.Pr_GroupId = groupId;
					}
					else if (m.Name.Equals (DATE_NODE)) 
					{
						DateTime dateMatchDay = DateTime.ParseExact (m.InnerText, "yyyy-MM-dd", CultureInfo.InvariantCulture );
						matchDay.Pr_Date = dateMatchDay;
					}
					else if (m.Name.Equals (MATCH_NODE)) 
					{
						GroupMatchDay match = new GroupMatchDay();
						XmlNodeList groupMatchDayNodesChild = m.ChildNodes;

						foreach (XmlNode p in groupMatchDayNodesChild) 
						{
							if (p.Name.Equals (ID_NODE)) 
							{
								int id = byte.Parse (p.InnerText);
								match.Pr_MatchId = id;
							}
							else if( p.Name.Equals(STADIUM_ID) )
							{
								int id = byte.Parse(p.InnerText);
								match.Pr_StadiumId = id;
							}
							else if (p.Name.Equals (TIME_NODE)) 
							{
								DateTime dateMatchTime = DateTime.ParseExact (p.InnerText, "HH:mm", CultureInfo.InvariantCulture);
								matchDay.AddMatchDateTime(dateMatchTime.Hour, dateMatchTime.Minute);
							}
							else if (p.Name.Equals (CITY_NODE)) 
							{
								string city = p.InnerText;
								match.Pr_City = city;
							}
							else if (p.Name.Equals (OPEN_MATCH)) 
							{
								// bool.Parse accepts true or false in any letter case, ignoring
								// surrounding whitespace, and throws on anything else.
								bool isOpen = bool.Parse ( p.InnerText );
								match.Pr_OpenMatch = isOpen;
							}
							else if (p.Name.Equals (TEAM_A_ID_NODE)) 
							{
								// Team ids are kept as plain numbers here and not resolved to Team
								// objects.
								int teamAId = byte.Parse (p.InnerText);
								match.Pr_TeamAId = teamAId;
							}
							else if (p.Name.Equals (TEAM_B_ID_NODE)) 
							{
								int teamAId = byte.Parse (p.InnerText);
								match.Pr_TeamBId = teamAId;
							}
						}

						matchDay.AddMatch ( match );
					}
				}
					
				tmpList.Add (matchDay);
			}
		}

		return tmpList;
	}
}
