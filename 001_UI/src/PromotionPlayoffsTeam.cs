/*
 * Fills one team slot with the upper-cased localised name and the flag loaded from Resources. The
 * name gets PlayerTeamColor for the player's team and OtherTeamColor otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromotionPlayoffsTeam : MonoBehaviour
{
    public Text TeamName;
    public Image TeamFlag;
    public Color PlayerTeamColor;
    public Color OtherTeamColor;

    public void SetData(TeamInfoScript vrpTeam, bool vrpIsPlayerTeam)
    {
        TeamName.text = vrpTeam.GetTeamNameForCurrentLanguage().ToUpper();
        TeamFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrpTeam.Pr_FlagFileName));
        TeamName.color = !vrpIsPlayerTeam ? OtherTeamColor : PlayerTeamColor;
    }
}
