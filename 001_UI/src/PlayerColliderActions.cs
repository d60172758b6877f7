/*
 * Turns hits on a player's collider areas into one event naming the kind of contact. Init stores
 * the player, finds the ball and subscribes to the worst, strike and defense-down collider infos.
 * Block contacts are reported by calling InvokePlayerBlockCollidedWithBall instead. Every path
 * ends in InvokePlayerCollidedWithBall, which raises Ev_PlayerCollidedWithBall unless Pr_IgnoreAll
 * is set. PlayerBlockInfo is a serializable pair of a block capsule collider and its ColliderInfo.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerBlockInfo {
    public CapsuleCollider BlockCollider;
    public ColliderInfo BlockColliderInfo;
}

public class PlayerColliderActions : MonoBehaviour, I_Player {
    public delegate void OnPlayerCollidedWithBall(PlayerScript vrpScript, En_PlayerColliderType vrpType);

    public PlayerScript Pr_Player { get; internal set; }
    public BallScript Pr_Ball { get; internal set; }
    /// <summary>
    /// While true, every contact is swallowed and listeners hear nothing.
    /// </summary>
    public bool Pr_IgnoreAll { get; set; }
    public event OnPlayerCollidedWithBall Ev_PlayerCollidedWithBall;
    public void Init(PlayerScript vrpPlayer) {
        Pr_Player = vrpPlayer;
        Pr_Ball = FindObjectOfType<BallScript>();

        Pr_Player.CollidersArea.Pr_WorstColliderInfo.Ev_OnCollided += OnPlayerCollidedWithBallWorst;
        Pr_Player.CollidersArea.Pr_StrikeColliderInfo.Ev_OnCollided += OnPlayerCollidedWithStrike;
        Pr_Player.CollidersArea.Pr_DefenseDownColliderInfo.Ev_OnCollided += OnEventPlayerCollidedWithDefenseDown;
    }

    private void OnEventPlayerCollidedWithDefenseDown(Collider vrpCollider, Vector3 vrpContactPoint, En_TriggerColliderStatus vrpStatus) {
        InvokePlayerCollidedWithBall(En_PlayerColliderType.DefenseDown);
    }

    private void OnPlayerCollidedWithStrike(Collider vrpCollider, Vector3 vrpContactPoint, En_TriggerColliderStatus vrpStatus) {
        InvokePlayerCollidedWithBall(En_PlayerColliderType.Strike);
    }

    public void InvokePlayerBlockCollidedWithBall() {
        InvokePlayerCollidedWithBall(En_PlayerColliderType.Block);
    }

    private void OnPlayerCollidedWithBallWorst(Collider vrpCollider, Vector3 vrpContactPoint, En_TriggerColliderStatus vrpStatus) {
        InvokePlayerCollidedWithBall(En_PlayerColliderType.Worst);
    }


    private void InvokePlayerCollidedWithBall(En_PlayerColliderType vrpType, En_PlayerColliderType vrpBetterType = En_PlayerColliderType.None) {
        // Collider, contact point and status are dropped; listeners get only the player and the
        // contact type.
        if (Ev_PlayerCollidedWithBall != null && !Pr_IgnoreAll) {
            Ev_PlayerCollidedWithBall(Pr_Player, vrpType);
        }
    }
}
