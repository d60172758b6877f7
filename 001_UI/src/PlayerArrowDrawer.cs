/*
 * Shows one arrow from a player to the spot the team's current position set assigns them next, and
 * removes it when any team serves. Init must run first, because it stores the player and
 * subscribes to the serve event. DrawArrowNextPosition picks the defend positions or the
 * after-opponent-serve positions. DrawArrowToPoint then replaces any existing arrow with a fresh
 * ArrowPrefab instance.
 */
using UnityEngine;

public class PlayerArrowDrawer : EventsBase, I_Player {
	public GameObject ArrowPrefab;
    public PlayerScript Pr_Player { get; internal set; }

    /// <summary>
    /// At most one arrow exists; DestroyArrow and DrawArrowToPoint keep this pointing at it or at
    /// null.
    /// </summary>
    private PlayerArrow vrcArrow;

    public void Init(PlayerScript vrpPlayer) {
        Pr_Player = vrpPlayer;

        Pr_EventsManager.Ev_TeamServedBall += OnEventTeamServedBall;
    }

    private void OnEventTeamServedBall(PlayerScript vrpServingPlayer, GameRulesServing vrpRulesServing) {
        DestroyArrow();
    }

    public void DestroyArrow() {
        if (vrcArrow != null) {
            Destroy(vrcArrow.gameObject);
            vrcArrow = null;
        }
    }

    public void DrawArrowNextPosition(bool vrpIsServingTeam) {
        Vector3[] vrlPositions = null;
        En_ArrowDrawType[] vrlDrawTypes = null;

        if (vrpIsServingTeam) {
            vrlPositions = Pr_Player.Pr_TeamScript.Pr_Positions.Pr_CurrentPositionSet.GetPositionsDefend();
            vrlDrawTypes = Pr_Player.Pr_TeamScript.Pr_Positions.Pr_CurrentPositionSet.GetDrawTypeForTeamDefendServe();
        } else {
            vrlPositions = Pr_Player.Pr_TeamScript.Pr_Positions.Pr_CurrentPositionSet.GetPositionsAfterOpponentServe();
            vrlDrawTypes = Pr_Player.Pr_TeamScript.Pr_Positions.Pr_CurrentPositionSet.GetDrawTypeAfterOpponentServe();
        }

        Color vrlColor = Color.blue;

        int vrlPositionIndex = Pr_Player.Pr_TeamScript.FindIndexOfPlayer(Pr_Player);
        // The player at index 1 gets a red arrow; all others get blue.
        if (vrlPositionIndex == 1) {
            vrlColor = Color.red;
        }
            
        En_ArrowDrawType vrlDrawType = vrlDrawTypes[vrlPositionIndex];
        // For the upper team, ToLeft and ToRight are swapped; other draw types pass unchanged.
        if (Pr_Player.Pr_TeamScript.IsTeamUp) {
            if (vrlDrawType == En_ArrowDrawType.ToRight) {
                vrlDrawType = En_ArrowDrawType.ToLeft;
            }
            else if (vrlDrawType == En_ArrowDrawType.ToLeft) {
                vrlDrawType = En_ArrowDrawType.ToRight;
            }
        }

        // No arrow is drawn when the target is under 2 units away.
        if (Mathf.Abs(Vector3.Distance(Pr_Player.transform.position, vrlPositions[vrlPositionIndex])) < 2) {
            return;
        }

        DrawArrowToPoint(vrlPositions[vrlPositionIndex], vrlColor, vrlDrawType);
    }

    private void DrawArrowToPoint(Vector3 vrpPosition, Color vrpColor, En_ArrowDrawType vrpDrawType) {
        DestroyArrow();
        vrcArrow = CreateArrow();

        Vector3 vrlPlayerPos = Pr_Player.transform.position;
        // The start is lifted 0.01 and the end is set to the same height, so the arrow lies level
        // just above the player's position.
        vrlPlayerPos.y += 0.01f;

        vrpPosition.y = vrlPlayerPos.y;
        vrcArrow.SetArrow( vrlPlayerPos, vrpPosition, vrpColor, vrpDrawType, Pr_Player.Pr_TeamScript.IsTeamUp);
    }

    private PlayerArrow CreateArrow() {
        var vrlNewGO = Instantiate(ArrowPrefab, Vector3.zero, Quaternion.identity);
        return vrlNewGO.GetComponent<PlayerArrow>();
    }
}
