/*
 * Passes an arrow's endpoints, color, draw type and team side to its MoveAlongCurve.
 */
using UnityEngine;

public class PlayerArrow : MonoBehaviour {
    public MoveAlongCurve MoveScript;

    public void SetArrow(Vector3 vrpStartPos, Vector3 vrpEndPos, Color vrpColor, En_ArrowDrawType vrpDrawType, bool vrpIsUpTeam) {
        MoveScript.SetArrow(vrpStartPos, vrpEndPos, vrpColor, vrpDrawType, vrpIsUpTeam);
    }
}
