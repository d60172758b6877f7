/*
 * Root XML object holding the list of saved games. The list starts empty, and RemoveGame leaves
 * the list unchanged when the game is absent.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("SavedGamesXml")]
public class SavedGamesXml
{
    public SavedGamesXml()
    {
        Pr_SavedGames = new List<GameSaveInfo>();
    }

    [XmlArray("SavedGames"), XmlArrayItem(typeof(GameSaveInfo), ElementName = "GameSaveInfo")]
    public List<GameSaveInfo> Pr_SavedGames { get; set; }

    public void RemoveGame(GameSaveInfo vrpGame)
    {
        if (Pr_SavedGames.Contains(vrpGame))
        {
            Pr_SavedGames.Remove(vrpGame);
        }
    }
}
