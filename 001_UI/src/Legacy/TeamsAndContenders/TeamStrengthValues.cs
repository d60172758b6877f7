/*
 * Holds a team's strength values and its three movement speeds. The public speed fields keep their
 * inspector defaults until OnInit runs; OnInit then copies the team's strength and replaces all
 * three speeds with values from the team's pass values.
 */
using Saveable;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class TeamStrengthValues : MonoBehaviour
    {
        #region Pubilc Fields

        public TeamStrength Values { get; private set; }

        // Speeds
        public float PLAYER_SPEED_NORMAL = 3.8f;

        public float PLAYER_SPEED_BLOCK = 2.8f;

        public float PLAYER_SPEED_PLAYER_CHANGE = 7.6f;

        #endregion Pubilc Fields

        public void OnInit(TeamScript team)
        {
            Values = team.TeamInfo.TeamStrength;

            // Speeds
            PLAYER_SPEED_NORMAL = team.TeamInfo.Team.PassValues.GetPlayerSpeedNormal();
            PLAYER_SPEED_BLOCK = team.TeamInfo.Team.PassValues.GetPlayerSpeedBlock();
            PLAYER_SPEED_PLAYER_CHANGE = team.TeamInfo.Team.PassValues.GetPlayerSpeedPlayerChange();
        }
    }
}
