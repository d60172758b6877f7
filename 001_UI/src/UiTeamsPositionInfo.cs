/*
 * Every frame, writes both teams' current position values into two UI texts, using team references
 * taken once from GameRules.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiTeamsPositionInfo : MonoBehaviour
{
    private TeamScript vrcTeamUp;
    private TeamScript vrcTeamDown;

    public Text PosTeamUp;
    public Text PosTeamDown;

    // Use this for initialization
    void Start()
    {
        // Update depends on these cached references, so a GameRules object has to exist when Start
        // runs.
        GameRules lGames = FindObjectOfType<GameRules>();
        vrcTeamDown = lGames.Pr_TeamDown;
        vrcTeamUp = lGames.Pr_TeamUp;
    }

    // Update is called once per frame
    void Update()
    {
        PosTeamUp.text = vrcTeamUp.Pr_Positions.Pr_PositionInfo.Pr_CurrentPosition.ToString();
        PosTeamDown.text = vrcTeamDown.Pr_Positions.Pr_PositionInfo.Pr_CurrentPosition.ToString();
    }
}
