/*
 * Root XML record listing every saved game. Its element names set the layout of the save file.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Saveable
{
    [XmlRootAttribute("SavedGamesXml")]
    public class SavedGames
    {
        [XmlArray("SavedGames")]
        [XmlArrayItem("GameSaveInfo", typeof(GameSaveInfo))]
        public List<GameSaveInfo> Games { get; set; }
        
        public SavedGames()
        {
            Games = new List<GameSaveInfo>();
        }

        /// <summary>
        /// Removes the first matching entry. A game not in the list and a null list are both
        /// ignored.
        /// </summary>
        public void RemoveGame(GameSaveInfo game)
        {
            Games?.Remove(game);
        }
    }
}
