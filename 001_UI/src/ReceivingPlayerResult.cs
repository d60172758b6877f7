/*
 * Carries one candidate receiver for a ball: target position, times to go and for the ball,
 * distance, angle, facing, priority and reachability flags.
 */
using UnityEngine;

public class ReceivingPlayerResult {
    public ReceivingPlayerResult() {

    }

    public PlayerScript Pr_Player { get; set; }
    public Vector3 Pr_Position { get; set; }
    public float Pr_TimeToGo { get; set; }
    public float Pr_TimeBallToTarget { get; set; }
    public float Pr_Distance { get; set; }
    public bool Pr_TargetInFrontOfPlayer { get; set; }
    public float Pr_AngleToPosition { get; set; }
    public En_PlayerReceivePriority Pr_Priority { get; set; }
    public bool Pr_HasTimeToGetToTarget { get; set; }

    public bool Pr_HasSmallTimeToTarget { get; set; }
}
