/*
 * Shows on a referee sprite which side won the last point: each score update picks the up-team or
 * down-team sprite using the game rules, then a coroutine switches back to the idle sprite two
 * seconds later.
 */
using UnityEngine;

public class JudgeScript : EventsBase {

	public SpriteRenderer JudgeBody;
	public Sprite         IdleSprite;
	public Sprite         UpTeamScoredSprite;
	public Sprite         DownTeamScoredSprite;

	#region Init

	private void Awake() {
		Pr_EventsManager.Ev_TeamScoredPointUpdated += OnTeamScoredPointUpdate;
	}

	#endregion

	#region Event Handling

	void OnTeamScoredPointUpdate(GameRulesPoints vrpPoints) {
		long vrlIdLastPointTeam = vrpPoints.Pr_PointsInfo.Pr_TeamIdLastScoredPoint;
		// Any team id the rules do not report as the up team falls to the down-team sprite.
		if (vrpPoints.Pr_GameRules.IsTeamIdTeamUp(vrlIdLastPointTeam)) {
			UpTeamScored();
		} else {
			DownTeamScored();
		}
	}

	private System.Collections.IEnumerator IdleAfterDelay() {
		yield return new WaitForSeconds(2f);
		IdleState();
	}

	#endregion

	#region Methods

	public void UpTeamScored() {
		JudgeBody.sprite = UpTeamScoredSprite;
		StartCoroutine(IdleAfterDelay());
	}

	public void DownTeamScored() {
		JudgeBody.sprite = DownTeamScoredSprite;
		StartCoroutine(IdleAfterDelay());
	}

	void IdleState() {
		JudgeBody.sprite = IdleSprite;
	}

	#endregion
}
