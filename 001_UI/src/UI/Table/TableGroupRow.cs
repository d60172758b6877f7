/*
 * Builds one group's block in a standings table by setting the translated, upper-cased group
 * heading and then creating one team row per saved team under the content transform, in the order
 * of GroupTeamsInfoSortedByPosEnding. Each new row goes to the shared enlarger. It is then colored
 * with the player set when it is the player's team and with the opponent set otherwise, and
 * opponent backgrounds alternate by row index.
 */
using Saveable;
using UnityEngine;
using UnityEngine.UI;
using Development.Logging;
using Resources.ResourcesManagement;

namespace UI.Table
{
    public class TableGroupRow : MonoBehaviour
    {
        [SerializeField] private Text _groupName;
        [SerializeField] private Transform _tableTeamContent;
        [SerializeField] private TableTeamRow _tableTeamRowPrefab;

        public void Init(string groupName, 
            int playerTeamId, 
            TableColorSet playerColorSet, 
            TableColorSet opponentColorSet, 
            TournamentGroupSaved groupSaved, 
            TableManager tableManager, 
            GameTranslator gameTranslator, 
            TeamsDataManager teamsDataManager, AssetBundleManager assetBundleManager,
            ItemEnlarger itemEnlarger)
        {
            _groupName.text = (gameTranslator.Translate("GROUP") + " " + groupName).ToUpper();
        
            // The heading is already set when the saved group is missing, so only the team rows
            // are skipped.
            if (groupSaved == null)
            {
                CoreLogger.Log(this, "Saved group is empty!", LogLevel.Error);
                return;
            }
        
            // Zero-based row index that goes to each row's Init and also picks the striping. The
            // player's row still advances it, so with the player at index 1, opponents at 0 and 2
            // are both dark and 3 is light.
            var position = 0;
        
            foreach (var teamInfo in groupSaved.GroupTeamsInfoSortedByPosEnding)
            {
                var teamId = teamInfo.TeamId;
        
                var tableTeamRow = Instantiate(_tableTeamRowPrefab, Vector3.zero, Quaternion.identity, _tableTeamContent);
                tableTeamRow.Init(teamInfo, position, tableManager, teamsDataManager, assetBundleManager);

                itemEnlarger.SetEnlargementElement(tableTeamRow.GetComponent<LayoutElement>());
                itemEnlarger.EnlargeIfPossible();
        
                if (teamId == playerTeamId)
                {
                    tableTeamRow.SetColors(playerColorSet);
                }
                else
                {
                    // The opponent set is one shared object whose BackgroundColor is overwritten
                    // for every opponent row, so the value passed with each SetColors call is the
                    // one written just before it.
                    opponentColorSet.BackgroundColor =
                        position % 2 == 0 ? opponentColorSet.DarkBackgroundColor : opponentColorSet.LightBackgroundColor;
                    tableTeamRow.SetColors(opponentColorSet);
                }
        
                position++;
            }
        }
    }
}
