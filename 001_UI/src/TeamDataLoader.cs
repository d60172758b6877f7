/*
 * Builds the team list from the XML/TeamsData text resource, one Team per team element found
 * anywhere in the document. Names, id, four skill levels, kit colours and flag file name are
 * filled from child elements matched by name. Unknown children are skipped, and missing ones keep
 * the Team's defaults. A missing or malformed resource is only logged and returns an empty list.
 */
using System;
using System.Xml;
using UnityEngine;
using System.Collections.Generic;

public class TeamDataLoader
{
	private static string TEAM_TAG = "team";
	private static string NAME_PL_NODE = "namePL";
	private static string NAME_ENG_NODE = "nameENG";
	private static string TEAM_ID_NODE = "id";
	private static string DEFENCE_NODE = "defence";
	private static string ATTACK_NODE = "attack";
	private static string BLOCK_NODE = "block";
	private static string SERVE_NODE = "serve";
	private static string SHIRT_NODE = "shirt";
	private static string PANTS_NODE = "pants";
	private static string ARMS_NODE = "arms";
	private static string LIBERO_SHIRT_NODE = "libero_shirt";
	private static string LIBERO_PANTS_NODE = "libero_pants";
	private static string LIBERO_ARMS_NODE = "libero_arms";
    private static string FLAG_NODE = "flagFileName";

	public static List<Team> LoadTeamsDataFromXML()
	{
		List<Team> tmpList = new List<Team> (64);
		TextAsset textAsset = (TextAsset)UnityEngine.Resources.Load("XML/TeamsData");

		XmlDocument xmlDoc = new XmlDocument ();


		try 
		{
			xmlDoc.LoadXml (textAsset.text);
		} 
		catch (Exception ex)
		{
			Debug.LogError ("XML loading failed(TeamsData.xml): " + ex.Message);
		}

		XmlNodeList teamsNodes = xmlDoc.GetElementsByTagName (TEAM_TAG);

		foreach (XmlNode teamNode in teamsNodes)
		{
			XmlNodeList nodeList = teamNode.ChildNodes;
			// The costume assignments below write into team.Pr_Costume, so they rely on a new Team
			// already holding a costume object.
			Team team = new Team ();

			foreach (XmlNode n in nodeList)
			{
				if( n.Name.Equals( NAME_PL_NODE ) )
				{
					team.Pr_NamePL = n.InnerText;
				}
				else if( n.Name.Equals( NAME_ENG_NODE ) )
				{
					team.Pr_NameENG = n.InnerText;
				}
				else if( n.Name.Equals( TEAM_ID_NODE ) )
				{
					// The id is parsed as a byte, so it must be 0..255, while the skill levels
					// below use int.Parse and accept any int, negative included.
					team.Pr_TeamId = byte.Parse( n.InnerText );
				}
				else if( n.Name.Equals( DEFENCE_NODE ) )
				{
					team.Pr_DefenceLvl = int.Parse ( n.InnerText );
				}
				else if( n.Name.Equals( ATTACK_NODE ) )
				{
					team.Pr_AttackLvl = int.Parse ( n.InnerText );
				}
				else if( n.Name.Equals( BLOCK_NODE ) )
				{
					team.Pr_BlockLvl = int.Parse ( n.InnerText );
				}
				else if( n.Name.Equals( SERVE_NODE ) )
				{
					team.Pr_ServeLvl = int.Parse ( n.InnerText );
				}
				else if (n.Name.Equals (SHIRT_NODE)) 
				{
					string tmpV = n.InnerText;
					// Colours are stored as the raw hex text, with no check of their format.
					team.Pr_Costume.Pr_ShirtHexColor = tmpV;
				}
				else if (n.Name.Equals (PANTS_NODE)) 
				{
					string tmpV = n.InnerText;
					team.Pr_Costume.Pr_PantsHexColor = tmpV;
				}
				else if (n.Name.Equals (ARMS_NODE)) 
				{
					string tmpV = n.InnerText;
					team.Pr_Costume.Pr_ArmsHexColor = tmpV;
				}
				else if (n.Name.Equals (LIBERO_SHIRT_NODE)) 
				{
					string tmpV = n.InnerText;
					team.Pr_Costume.Pr_LiberoShirtHexColor = tmpV;
				}
				else if (n.Name.Equals (LIBERO_PANTS_NODE)) 
				{
					string tmpV = n.InnerText;
					team.Pr_Costume.Pr_LiberoPantsHexColor = tmpV;
				}
				else if (n.Name.Equals (LIBERO_ARMS_NODE)) 
				{
					string tmpV = n.InnerText;
					team.Pr_Costume.Pr_LiberoArmsHexColor = tmpV;
				}
				else if (n.Name.Equals (FLAG_NODE)) 
                {
                    // Only the file name text is stored; nothing is loaded here.
                    team.Pr_FlagName = n.InnerText;
                }
			}

			// A team is added even when its id element is absent.
			tmpList.Add (team);
		}

		return tmpList;
	}
}
