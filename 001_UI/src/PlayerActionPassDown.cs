/*
 * Performs a low pass with the same last-toucher and play-state guards as the upper pass, but with
 * no reach test. It first moves the ball just in front of the player at a height of at least 0.5,
 * then computes a throw to the target from there, sets the ball moving, plays the low bounce sound
 * and raises the touched-ball events.
 */
using UnityEngine;

public class PlayerActionPassDown : PlayerActionBase {

	#region Player Actions

	public void PassToPosition(BallScript vrpBall, Vector3 vrpPosition, float vrpTimeToTarget, bool vrpWasForceOverflow, float vrpPercentRadiusAccuracy, TeamPassValues vrpPassValues, bool vrpNextPlayerShoudlntGoToBall = false) {


		//	if player passes the ball, he cannot touch again
		if (this.Pr_Player == vrpBall.Pr_LastPlayerTouchedBall) {
			return;
		}

		if (!this.CanStartAnimation()) {
			return;
		}
		
		this.Pr_Player.Pr_Movement.StopMovement();

		// manage height.
		Vector3 vrlCurrentPosition = vrpBall.transform.position;
		// Example: a ball at y 0.2 is lifted to 0.5, while a ball at 1.1 keeps its height.
		float vrlCalculatedHeight = Mathf.Max(0.5f, vrlCurrentPosition.y);
		vrlCurrentPosition.y = vrlCalculatedHeight;
		vrlCurrentPosition = this.CalculateBallNextZPosition(vrlCurrentPosition);
		// The ball is moved before CalculateBestThrowSpeed is called on it.
		vrpBall.transform.position = vrlCurrentPosition;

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


		Pr_Player.Pr_Sound.PlayBallBounceBottom();
		this.InvokeEvent(En_EventsNames.PlayerTouchedBallPrevious, vrlBallInfo, this.Pr_Player);
		this.InvokeEvent(En_EventsNames.PlayerTouchedBall, vrlBallInfo, this.Pr_Player);
	}

	Vector3 CalculateBallNextZPosition(Vector3 vrpCurrentBallPos) {
		Transform vrlAnimationObj = this.Pr_Player.Pr_Animation.SkeletonObj.transform;
		Vector3 vrlForward = vrlAnimationObj.forward;
		// Example: a player at (1, 0, 3) with the skeleton facing +z puts the ball at (1, y, 3.2),
		// with y taken from the lifted ball.
		Vector3 vrlBallZPosition = this.Pr_Player.transform.position + vrlForward.normalized * 0.2f;
		vrlBallZPosition.y = vrpCurrentBallPos.y;

		return vrlBallZPosition;
	}

	#endregion

}
