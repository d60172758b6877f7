/*
 * Gives an approximate right-hand point for the player by offsetting the player's transform
 * position, with the offset mirrored by team side. Start also caches a skeleton slot and its bone,
 * which it finds by name.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class PlayerSkeleton : MonoBehaviour {
    public SkeletonAnimation Skeleton;

    private PlayerScript Pr_Player = null;

    private Spine.Slot vrcRightHandSlot = null;
    private Spine.Bone vrcRightHandBone = null;
    private string HAND_RIGHT_NAME = "TOP_reka_prawa";
    private string HAND_RIGHT_ATTACK_NAME = "SCINA_07_reka_prawa";

    // Use this for initialization
    void Awake() {
        this.Pr_Player = GetComponent<PlayerScript>();
    }

    void Start() {
        // If no slot has this name, FindSlot returns null and reading Bone on the next line
        // throws.
        this.vrcRightHandSlot = this.Skeleton.skeleton.FindSlot(this.HAND_RIGHT_NAME);
        this.vrcRightHandBone = this.vrcRightHandSlot.Bone;
    }

    // Update is called once per frame
    void Update() {
    }

    #region Public GetValues
    public Vector3 GetRightHandPosition() {
        Vector3 vrlPos = this.Pr_Player.transform.position;

        bool isTeamUp = this.Pr_Player.Pr_TeamScript.IsTeamUp;

        // Players with IsTeamUp set get the offsets subtracted and the others get them added,
        // while y is left as is; e.g. a position of (1, 0, 2) gives (0.6, 0, 1.52) when IsTeamUp
        // is true and (1.4, 0, 2.48) when it is false.
        vrlPos.x += (isTeamUp ? -0.4f : 0.4f);
        vrlPos.z += (isTeamUp ? -0.48f : 0.48f);

        return vrlPos;
    }
    #endregion
}
