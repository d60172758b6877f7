/*
 * Holds a team's strength info and movement speeds. OnInit copies the strength reference from the
 * team info, so it must run after TeamScript has resolved that info. By default, the player-change
 * speed is twice the normal speed.
 */
using UnityEngine;

public class TeamStrengthValues : MonoBehaviour, I_Team {
    public TeamScript Pr_Team { get; internal set; }

    public TeamStrengthInfo Pr_StrengthInfo { get; set; }

    public float PLAYER_SPEED_NORMAL = 3.8f;
   
    public float PLAYER_SPEED_BLOCK = 2.8f;

    public float PLAYER_SPEED_PLAYER_CHANGE = 3.8f * 2;


    public void OnInit(TeamScript vrpTeam) {
        Pr_Team = vrpTeam;
        Pr_StrengthInfo = vrpTeam.Pr_TeamInfo.Pr_TeamStrength;
    }
}
