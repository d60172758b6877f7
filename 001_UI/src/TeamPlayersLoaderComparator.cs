using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Polenter.Serialization;

    /* In order to keep the changes done by loading at runtime save now the team players into a local .bin & declare which
    * file version will be loaded.
    * In later releases (1.4), on start app comparison will happen (away from Global cheats). If the users have the bin, we compare them with the current loaded releases
    * so players with same name and position won't be loaded (won't be updated) and the user won't loose its changes */
    public class TeamPlayersLoaderComparator
    {
        public const string PLAYER_NAMES_BIN_FILE_NAME_LIST = "PlayerNamesData"; // List of all the players team
        public const string PLAYER_NAMES_BIN_FILE_NAME_UPDATE_1 = "PlayerNamesDataSaveBin"; // Players per team
        public const string PLAYER_NAME_BIN_FILE_NAME_UPDATE_2 = "PlayerNameDataSaveBinUpdate2"; // Players per team
        public const string PLAYER_NAMES_XML_PATH_ANDROID_OLD = "XML/TeamPlayers_Old_Android_List"; // Main Loading file
        public const string PLAYER_NAMES_XML_PATH_IOS_OLD_LIST = "XML/TeamPlayers_Old_IOS_List"; // Main Loading file
        public const string PLAYER_NAMES_XML_PATH_IOS_OLD_UPDATE_1 = "XML/TeamPlayers_Old_IOS_Update1"; // File that will save progress from users

        /* Later releases will check in a seamless way which save file will be used in a compare
         * also in which way:-> List (in 1.0 & iOS) or Dictionary (Android & iOS)
         * */
        public static bool IsNeedToComparePlayers()
        {
            // While first version debug have a valid version code aditionaly compare with 0
            return VersionInfoHandler.GetLastVersionCode() == 0;
        }

        public static En_LoadPlayerOldFileType GetOldFileType()
        {
            // Version code 0 selects the list format. Any other code reads the second update file.
            if (VersionInfoHandler.GetLastVersionCode() == 0)
            {
                return En_LoadPlayerOldFileType.List;
            }

            return En_LoadPlayerOldFileType.Updated_2;
        }

        public static string GetOldLoadFileName()
        {
            switch (GetOldFileType())
            {
                case En_LoadPlayerOldFileType.List:
                    return PLAYER_NAMES_BIN_FILE_NAME_LIST;
                case En_LoadPlayerOldFileType.Updated_1:
                    return PLAYER_NAMES_BIN_FILE_NAME_UPDATE_1;
                default:
                    return PLAYER_NAME_BIN_FILE_NAME_UPDATE_2;
            }
        }

        /// <summary>
        /// The save name is always the second update file, whatever file was read.
        /// </summary>
        public static string GetSaveFileName()
        {
            // From 3.5 Always Save new version file
            return PLAYER_NAME_BIN_FILE_NAME_UPDATE_2;
        }

        /* In 2.0 Switch files with the DataManager -> Only call in this version for prepare 3.0 */
        public static string GetOrigPlayersVersionFileName(int vrpFileVersion)
        {
            // Only version 0 maps to the old Android XML. Every other value, including a negative
            // one, gets the current file.
            if(vrpFileVersion == 0)
            {
                return PLAYER_NAMES_XML_PATH_ANDROID_OLD;
            }
            else
            {
                return "XML/TeamPlayers";
            }
        }

        /***************************************/
        /*Compare original teams from DataManager
         * By Name Reference on the referenced names on DataManager & find which names matches: They need to have same name and on the same position,
         * so if a Founded player Name that match the Referenced player name, has different position will be an unique player, which in practice 
         * will be addition in the system (Team.Players & the Cloning in the Users.Player_Data
         * 
         * Then is important to keep the currentTeams with the players so its updated or modified*/
        public static void CompareAndCorrectTeams (List<Team> vrpOrigTeams, ref List<Team> vrpCurrentTeams, List<Team> vrpXmlTeams)
        {
            // Teams are paired by index, not by name. Teams past the shortest list are not
            // compared at all.
            int minTeamsLimit = Mathf.Min(vrpOrigTeams.Count, 
                                Mathf.Min(vrpCurrentTeams.Count, vrpXmlTeams.Count));

            for (int m = 0; m < minTeamsLimit; m++)
            {
                Team teamOrig = vrpOrigTeams[m];
                Team teamCurrent = vrpCurrentTeams[m];
                Team teamXml = vrpXmlTeams[m];

                // A property cannot be passed by ref, so the list goes through a local and is
                // assigned back afterwards.
                List<Player> tmpCurrentTeamPlayers = teamCurrent.Pr_Players;
                CompareAndCorrectPlayers(teamOrig.Pr_Players, ref tmpCurrentTeamPlayers, teamXml.Pr_Players);
                teamCurrent.Pr_Players = tmpCurrentTeamPlayers;
            }
        }

        /* Extract from ComputerLogic for original Teams comparation
         * We need to change indexing with Players, for TacticalFormation will be on the correct spot */
        private static void CompareAndCorrectPlayers(List<Player> vrpOrigPlayers, ref List<Player> vrpCurrentPlayers, List<Player> vrpXmlPlayers)
        {
            // Players are paired by index. Entries past the shortest of the three lists are left
            // as they are in the current list.
            int playersCount = Mathf.Min(vrpOrigPlayers.Count, Mathf.Min(vrpCurrentPlayers.Count, vrpXmlPlayers.Count));

            for (int i = 0; i < playersCount; i++)
            {
                Player origPlayer = vrpOrigPlayers[i];
                Player curPlayer = vrpCurrentPlayers[i];
                Player vcPlayerXml = vrpXmlPlayers[i];

                // Matching is by name alone. A player whose saved name still equals the shipped
                // name gets the new data, and a renamed player keeps the saved entry.
                if(IsSamePlayerNameAndPositionAsOrig(origPlayer.Pr_Name, curPlayer.Pr_Name))
                {
                    // This puts the whole XML player object into the slot, so any other saved
                    // fields of a matched player are replaced too.
                    vrpCurrentPlayers[i] = vcPlayerXml;
                }
            }
        }

        private static bool IsSamePlayerNameAndPositionAsOrig(string vrpPlayerNameOrig, string vrpPlayerNameCurrent)
        {
            // The static string.Equals is ordinal and case-sensitive. Two nulls count as equal,
            // and one null counts as a mismatch.
            if(string.Equals(vrpPlayerNameOrig, vrpPlayerNameCurrent))
            {
                return true;
            }

            return false;
        }
        /*****************************************/

        /* Check the current file exist -> Take into account that in the Android Release 1.0 older versions
         * will already have a PlayerSaveBin.bin that won't be available on new releases. Also price to pay with XML loading. */

        private static bool CheckIfFileExist(string vrpFileName)
        {
            // The name is used as given, with no extension added, relative to persistentDataPath.
            return File.Exists(Application.persistentDataPath + "/" + vrpFileName);
        }
    }
