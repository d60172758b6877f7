/*
 * Builds the list of Team objects from the XML text asset at Resources path "XML/TeamsData". Every
 * team element becomes one Team, and each of its child elements is matched by name to a field.
 * Names and flag file are copied as text, id is parsed as a byte, the four strength values as
 * ints, and the six costume entries are stored as raw hex strings. Children with other names are
 * skipped, and a team missing a child keeps that field's default.
 */
using System.Collections.Generic;
using TeamsAndContenders.Single;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Stats
{
    public class TeamDataLoader
    {

        /// <summary>
        /// Element names expected in the XML; string.Equals is case-sensitive, so a child must
        /// match one of these exactly.
        /// </summary>
        static string TEAM_TAG = "team";
        static string NAME_PL_NODE = "namePL";
        static string NAME_ENG_NODE = "nameENG";
        static string TEAM_ID_NODE = "id";
        static string DEFENCE_NODE = "defence";
        static string ATTACK_NODE = "attack";
        static string BLOCK_NODE = "block";
        static string SERVE_NODE = "serve";
        static string SHIRT_NODE = "shirt";
        static string PANTS_NODE = "pants";
        static string ARMS_NODE = "arms";
        static string LIBERO_SHIRT_NODE = "libero_shirt";
        static string LIBERO_PANTS_NODE = "libero_pants";
        static string LIBERO_ARMS_NODE = "libero_arms";
        static string FLAG_NODE = "flagFileName";

        public static List<Team> LoadTeamsDataFromXML()
        {
            // 64 is only the starting capacity; the list grows if the file holds more teams.
            var teamList = new List<Team>(64);
            var xmlFile = (TextAsset)UnityEngine.Resources.Load("XML/TeamsData");
            var doc = new System.Xml.XmlDocument();
            // With no resolver, external DTDs and entities referenced by the XML are not fetched
            // while parsing.
            doc.XmlResolver = null;
            // Any exception here, including a missing asset that leaves xmlFile null, is logged
            // instead of thrown, and the team-node search below still runs on whatever the
            // document holds.
            try
            {
                doc.LoadXml(xmlFile.text);
            }
            catch (System.Exception e)
            {
                Debug.LogError("XML loading failed(TeamsData.xml): " + e.Message);
            }
            // GetElementsByTagName matches team elements at any depth, not only direct children of
            // the root.
            System.Xml.XmlNodeList players = doc.GetElementsByTagName(TEAM_TAG);
            var playerNode = players.GetEnumerator();
            while (playerNode.MoveNext())
            {
                // ChildNodes also yields text and comment nodes; their names, such as #text, match
                // no constant and fall through.
                System.Xml.XmlNodeList playerDetails = ((System.Xml.XmlNode)playerNode.Current).ChildNodes;
                var details = playerDetails.GetEnumerator();
                var newTeam = new Team();
                while (details.MoveNext())
                {
                    System.Xml.XmlNode x = (System.Xml.XmlNode)details.Current;
                    if (x.Name.Equals(NAME_PL_NODE))
                    {
                        newTeam.PolishName = x.InnerText;
                    }
                    else if (x.Name.Equals(NAME_ENG_NODE))
                    {   
                        newTeam.EnglishName = x.InnerText;
                    }
                    else if (x.Name.Equals(TEAM_ID_NODE))
                    {
                        // byte.Parse and int.Parse sit outside the try block, so a non-numeric
                        // value, or an id above 255, throws out of this method.
                        newTeam.TeamId = byte.Parse(x.InnerText);
                    }
                    else if (x.Name.Equals(DEFENCE_NODE))
                    {
                        newTeam.Strength.Defense = int.Parse(x.InnerText);
                    }
                    else if (x.Name.Equals(ATTACK_NODE))
                    {   
                        newTeam.Strength.Attack = int.Parse(x.InnerText);  
                    }
                    else if (x.Name.Equals(BLOCK_NODE))
                    {
                        newTeam.Strength.Block = int.Parse(x.InnerText);
                    }
                    else if (x.Name.Equals(SERVE_NODE))
                    {
                        newTeam.Strength.Serve = int.Parse(x.InnerText);
                    }
                    else if (x.Name.Equals(SHIRT_NODE))
                    {
                        // Costume colours are kept as hex strings; this loader does not convert
                        // them.
                        string SHIRT = x.InnerText; 
                        newTeam.Costumes.HexShirt = SHIRT;
                    }
                    else if (x.Name.Equals(PANTS_NODE))
                    {
                        string PANTS = x.InnerText;
                        newTeam.Costumes.HexPants = PANTS;
                    }
                    else if (x.Name.Equals(ARMS_NODE))
                    {
                        string ARMS = x.InnerText; 
                        newTeam.Costumes.HexArms = ARMS;
                    }
                    else if (x.Name.Equals(LIBERO_SHIRT_NODE))
                    {
                        string LIBERO_SHIRT = x.InnerText; 
                        newTeam.Costumes.HexLiberoShirt = LIBERO_SHIRT; 
                    }
                    else if (x.Name.Equals(LIBERO_PANTS_NODE))
                    {   
                        string LIBERO_PANTS = x.InnerText; 
                        newTeam.Costumes.HexLiberoPants = LIBERO_PANTS;
                    }
                    else if (x.Name.Equals(LIBERO_ARMS_NODE))
                    {
                        string LIBERO_ARMS = x.InnerText; 
                        newTeam.Costumes.HexLiberoArms = LIBERO_ARMS; 
                    }
                    else if (x.Name.Equals(FLAG_NODE))
                    {
                        newTeam.FlagName = x.InnerText;
                    }

                }
                // Each team is added even when none of its children matched, giving a Team with
                // default values.
                teamList.Add(newTeam);
            }
           
            return teamList;
        }
    }
}
