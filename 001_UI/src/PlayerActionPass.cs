/*
 * Performs an upper pass: PassToPosition refuses when this player touched the ball last, when play
 * is off, or when the ball is out of reach. Otherwise it stops the player, gives the ball a
 * velocity that reaches the target in the given time, and announces the touch through two events.
 */
using UnityEngine;

public class PlayerActionPass : PlayerActionBase {

	#region Player Actions

	public void CancelAnimation() {
		this.Pr_Player.Pr_Animation.ForceStopLastDelayedAnimation();
		this.Pr_Player.Pr_Animation.StartIdleAnimation();
	}

	public bool PassToPosition(BallScript vrpBall, Vector3 vrpPosition, float vrpTimeToTarget, bool vrpWasForceOverflow, float vrpPercentRadiusAccuracy, TeamPassValues vrpPassValues, bool vrpNextPlayerShoudlntGoToBall = false, bool vrpTurnOffToFarBall = false) {

		//	if player passes the ball, he cannot touch again
		if (this.Pr_Player == vrpBall.Pr_LastPlayerTouchedBall) {
			// A false return tells the caller that no pass happened and the ball was left
			// untouched.
			return false;
		}

		if (!this.CanStartAnimation()) {
			return false;
		}

		// vrpTurnOffToFarBall skips the reach test.
		if (!vrpTurnOffToFarBall && this.IsBallToFar(vrpBall)) {
			return false;
		}

		this.Pr_Player.Pr_Movement.StopMovement();

		Vector3 vrlForce = vrpBall.CalculateBestThrowSpeed(vrpPosition, vrpTimeToTarget);

		PlayerTouchedBallInfo vrlBallInfo = new PlayerTouchedBallInfo();
		vrlBallInfo.Pr_BallVelocity = vrlForce;
		vrlBallInfo.Pr_TouchType = En_PlayerTouchType.Pass;
		vrlBallInfo.Pr_PlayerTouched = this.Pr_Player;
		vrlBallInfo.Pr_TargetPostion = vrpPosition;
		vrlBallInfo.Pr_TargetTime = vrpTimeToTarget;
		vrlBallInfo.Pr_SupposedTarget = vrpPosition;
		vrlBallInfo.Pr_SupposedTargetTime = vrpTimeToTarget;
		vrlBallInfo.Pr_ShoudnotGoToBall = vrpNextPlayerShoudlntGoToBall;
		vrlBallInfo.Pr_PercentAccuracy = vrpPercentRadiusAccuracy;
		vrlBallInfo.Pr_TimeActionWorstValue = vrpPassValues.GetLongestTimeValue();
		vrlBallInfo.Pr_PercentPassStrenght = PlayerTouchedBallInfo.CalculatePercentOfPassStrenght(vrpTimeToTarget, vrpPassValues);

		this.Pr_Player.UpdateTimeLastAction();
		vrpBall.ResetBallVelocity();
		vrpBall.AddForce(vrlForce, vrpTimeToTarget);

		Pr_Player.Pr_Sound.PlayBallBounceTop();
		this.InvokeEvent(En_EventsNames.PlayerTouchedBallPrevious, vrlBallInfo, this.Pr_Player);
		this.InvokeEvent(En_EventsNames.PlayerTouchedBall, vrlBallInfo, this.Pr_Player);

		return true;
	}

	bool IsBallToFar(BallScript vrpBall) {
		Vector3 vrlBallPosition = vrpBall.transform.position;
		Vector3 vrlPlayerPosition = this.Pr_Player.transform.position;

		// Only the ball is dropped to ground level; the player's own y still counts in the
		// distance.
		vrlBallPosition.y = 0.0f;
		
		float vrlDistance = Vector3.Distance(vrlBallPosition, vrlPlayerPosition);
		// Example: a ball at (0.5, 2, 0.5) and a player at the origin give a distance of about
		// 0.71, which is beyond 0.65, so the ball is too far.
		return vrlDistance > 0.65f;
	}

	#endregion

}
