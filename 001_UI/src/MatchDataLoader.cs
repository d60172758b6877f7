/*
 * Builds the tournament match list from the XML/MatchesData text resource, making one
 * TournamentMatch per match element and linking its two teams by looking up their ids in the team
 * list passed in. A missing resource or malformed XML is only logged, which leaves an empty
 * document and so an empty list.
 */
using System.Globalization;
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System;

public class MatchDataLoader
{
	private static string MATCH_NODE_NAME = "match";
	private static string ID_NODE_NAME = "id";
	private static string TEAMA_NODE_NAME = "teamA";
	private static string TEAMB_NODE_NAME = "teamB";
	private static string DATE_NODE_NAME = "date";

	public static List<TournamentMatch> LoadMatchDataFromXML(List<Team> vrpTeamList)
	{
		List<TournamentMatch> tmpList = new List<TournamentMatch> (64);
		TextAsset textAsset = (TextAsset)UnityEngine.Resources.Load("XML/MatchesData");

		XmlDocument xmlDoc = new XmlDocument ();


		try 
		{
			xmlDoc.LoadXml (textAsset.text);
		} 
		catch (Exception ex)
		{
			Debug.LogError ("XML loading failed(MatchesData.xml): " + ex.Message);
		}

		XmlNodeList matchesNodes = xmlDoc.GetElementsByTagName (MATCH_NODE_NAME);

		// GetElementsByTagName searches the whole document, so match elements are found at any
		// depth. Children with other names are ignored, and missing ones leave the match's
		// defaults.
		foreach (XmlNode matchNode in matchesNodes)
		{
			XmlNodeList nodeList = matchNode.ChildNodes;
			TournamentMatch match = new TournamentMatch ();

			foreach (XmlNode n in nodeList) 
			{
				if (n.Name.Equals (ID_NODE_NAME)) 
				{
					// byte.Parse accepts only 0..255, and a larger or non-numeric value throws out
					// of the method.
					int id = byte.Parse (n.InnerText);
					match.Pr_MatchId = id;
				}
				else if (n.Name.Equals (DATE_NODE_NAME)) 
				{
					match.Pr_MatchDate = DateTime.ParseExact(n.InnerText, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
				}
				else if( n.Name.Equals ( TEAMA_NODE_NAME ) )
				{
					int teamId = byte.Parse( n.InnerText );
					// List.Find returns the first team with that id, or null when none matches.
					Team teamA = vrpTeamList.Find(x => x.Pr_TeamId == teamId);
					match.Pr_TeamA = teamA;
				}
				else if( n.Name.Equals ( TEAMB_NODE_NAME )  )
				{
					int teamId = byte.Parse( n.InnerText );
					Team teamB = vrpTeamList.Find(x => x.Pr_TeamId == teamId);
					match.Pr_TeamB = teamB;
				}
			}

			tmpList.Add (match);
		}

		return tmpList;
	}
}
