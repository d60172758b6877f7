/*
 * Looks up the ColliderInfo component on each of the three assigned colliders once in Awake. Other
 * code can then read them through properties without calling GetComponent again.
 */
using UnityEngine;

public class PlayerCollidersArea : PlayerGlobalZone {

    public Collider WorstCollider;
    public Collider DefenseDownCollider;
    public Collider StrikeCollider;

    public ColliderInfo Pr_WorstColliderInfo { get; internal set; }

    public ColliderInfo Pr_DefenseDownColliderInfo { get; internal set; }

    public ColliderInfo Pr_StrikeColliderInfo { get; internal set; }

    void Awake()
    {
        Pr_WorstColliderInfo = WorstCollider.GetComponent<ColliderInfo>();
        Pr_DefenseDownColliderInfo = DefenseDownCollider.GetComponent<ColliderInfo>();
        Pr_StrikeColliderInfo = StrikeCollider.GetComponent<ColliderInfo>();
    }
}
