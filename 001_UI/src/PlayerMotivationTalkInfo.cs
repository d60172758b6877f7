/*
 * Holds two settable integers: a player index and a display-star value.
 */
using UnityEngine;

public class PlayerMotivationTalkInfo {

    public PlayerMotivationTalkInfo()
    {

    }

    public int Pr_PlayerIndex { get; set; }
    public int Pr_DisplayStar { get; set; }
}
