using System;
using UnityEngine;
using UnityReferences;

/// <summary>
/// Player action strike with Jump.
/// </summary>
public class PlayerActionStrikeNew : PlayerActionBase
{
	#region Private Properties

	/// <summary>
	/// Lerp script for move to start jump position.
	/// </summary>
	private 	LerpScript 		vrcMoveToStartRunLerp;
	/// <summary>
	/// Lerp script for movle to jump position.
	/// </summary>
	private 	LerpScript 		vrcMoveToJumpPositionLerp;
	/// <summary>
	/// Lerp script for jump.
	/// </summary>
	private 	LerpScript 		vrcJumpLerp;
	/// <summary>
	/// Lerp script for land.
	/// </summary>
	private 	LerpScript 		vrcLandLerp;
	/// <summary>
	/// The targer ball posituon.
	/// </summary>
	private 	Vector3 		vrcTargetBallPos;
	/// <summary>
	/// The target time strike.
	/// </summary>
	private 	float 			vrcTargetTime;
	/// <summary>
	/// Time is needed for move player from start position to jump position.
	/// </summary>
	private 	float 			vrcTimeFromStartToJumpPos;
	/// <summary>
	/// Delay which is need from start position before player start to move to jump position.
	/// </summary>
	private 	float 			vrcDelayRunToJumpPos;
	/// <summary>
	/// Lerp start position.
	/// </summary>
	private 	Vector3 		vrcLerpStartPosition;
	/// <summary>
	/// The position of prepared jump.
	/// </summary>
	private 	Vector3 		vrcPreparedJumpPoisiton;
	/// <summary>
	/// The position where player should place when player is jumpped.
	/// </summary>
	private 	Vector3 		vrcJumpLandingPosition;
	/// <summary>
	/// The position where player should start to move before jump.
	/// </summary>
	private 	Vector3 		vrcStartRunPosition;

	#endregion

	#region Properties

	/// <summary>
	/// Is player can strike?
	/// </summary>
	/// <value><c>true</c> if pr can strike; otherwise, <c>false</c>.</value>
	public bool Pr_CanStrike				{ get; internal set; }
	/// <summary>
	/// The pr use pass.
	/// </summary>
	public bool Pr_UsePassUpAnimation		{ get; internal set; }
	/// <summary>
	/// Gets the time to end position METHODE.
	/// </summary>
	/// <value>The time to end position.</value>
	public float Pr_BallTimeToEndPos
	{
		get
		{
			return vrcTargetTime;
		}
	}
	/// <summary>
	/// Gets or sets the imitate.
	/// </summary>
	/// <value>The imitate.</value>
	public bool Pr_Imitate 								{ get; internal set; }
	/// <summary>
	/// Gets or sets the swipe.
	/// </summary>
	/// <value>The swipe.</value>
	public bool Pr_Swipe 								{ get; internal set; }

	#endregion
	#region Lerp and Events

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// Four chained lerps: run to the start point, run to the jump point, jump, then land. Each
		// one's end starts the next.
		vrcMoveToStartRunLerp 						= new LerpScript ();
		vrcMoveToJumpPositionLerp 					= new LerpScript ();
		vrcJumpLerp 								= new LerpScript ();
		vrcLandLerp 								= new LerpScript ();
		
		vrcMoveToStartRunLerp.Ev_ValueChanged 		+= OnLerpValueChanged;
		vrcMoveToStartRunLerp.Ev_StateChanged 		+= OnLerpStateChanged;
		vrcJumpLerp.Ev_StateChanged 				+= OnLerpStateChanged;
		vrcJumpLerp.Ev_ValueChanged 				+= OnLerpValueChanged;
		vrcLandLerp.Ev_StateChanged 				+= OnLerpStateChanged;
		vrcLandLerp.Ev_ValueChanged 				+= OnLerpValueChanged;
		vrcMoveToJumpPositionLerp.Ev_StateChanged 	+= OnLerpStateChanged;
		vrcMoveToJumpPositionLerp.Ev_ValueChanged 	+= OnLerpValueChanged;
	}

	/// <summary>
	/// Raises the update event.
	/// </summary>
	private void FixedUpdate()
	{
		// The lerps are advanced in FixedUpdate, so their timing follows the physics step, unlike
		// the serve lerps, which use Update.
		vrcMoveToStartRunLerp.OnUpdateFunctionCalled ();
		vrcMoveToJumpPositionLerp.OnUpdateFunctionCalled ();
		vrcJumpLerp.OnUpdateFunctionCalled ();
		vrcLandLerp.OnUpdateFunctionCalled ();
	}
	
	/// <summary>
	/// Raises the lerp state changed event.
	/// </summary>
	/// <param name="vrpScript">Vrp script.</param>
	/// <param name="vrpForward">Vrp forward.</param>
	/// <param name="vrpStarted">Vrp start.</param>
	private void OnLerpStateChanged(LerpScript vrpScript, bool vrpForward, bool vrpStarted)
	{
		// If play stops partway, the chain ends here. The player gets movement back and can no
		// longer strike, and no further lerp starts.
		if (Pr_Player.Pr_TeamScript.Pr_GameRules.IsGamePlaying () == false) 
		{
			Pr_CanStrike 											= false;
			Pr_Player.Pr_Movement.Pr_CantMove 						= false;
			return;
		}

		if (vrpScript == vrcMoveToStartRunLerp) 
		{
			if (vrpStarted == true) 
			{
				// Each stage takes the player's position when it starts as its start point, so the
				// stages join up with no jumps even if the player drifted.
				vrcLerpStartPosition 								= Pr_Player.transform.position;
				Pr_Player.Pr_Movement.Pr_CantMove 					= true;
				Pr_Player.Pr_Animation.StartRunAnimation 			(0, true);
				return;
			}
			
			Pr_Player.Pr_Animation.StartIdleAnimation					(0, true);
			// The player waits at the start point for the worked-out slack, so the jump begins on
			// time for the target.
			vrcMoveToJumpPositionLerp.StartLerpDelayed 					(vrcDelayRunToJumpPos, vrcTimeFromStartToJumpPos);
		}
		else if (vrpScript == vrcMoveToJumpPositionLerp) 
		{
			if (vrpStarted == true) 
			{
				vrcLerpStartPosition 								= Pr_Player.transform.position;
				Pr_Player.Pr_Animation.StartRunAnimation			(0, true);
				return;
			}
			vrcJumpLerp.StartLerp 									(Pr_TimeStrike);
		}
		else if (vrpScript == vrcJumpLerp) 
		{
			if (vrpStarted == true) 
			{
				vrcLerpStartPosition 								= Pr_Player.transform.position;
				Pr_Player.Pr_Animation.StartAttackWithJumpAnimation (0);
				return;
			}
			
			// Landing takes whatever is left of the jump animation after the strike time.
			vrcLandLerp.StartLerp 										(Pr_Player.Pr_Animation.GetAnimationTime (En_PlayerAnimationType.AttackJump) - Pr_TimeStrike);
		}
		else if (vrpScript == vrcLandLerp) 
		{
			if (vrpStarted == true) 
			{
				vrcLerpStartPosition 									= Pr_Player.transform.position;
				return;
			}
			
			Pr_Player.Pr_Movement.Pr_CantMove 							= false;
		}
	}
	
	/// <summary>
	/// Raises the lerp value changed event.
	/// </summary>
	/// <param name="vrpScript">Vrp script.</param>
	/// <param name="vrpForward">Vrp forward.</param>
	/// <param name="vrpTime">Vrp time.</param>
	private void OnLerpValueChanged(LerpScript vrpScript, bool vrpForward, float vrpTime)
	{
		if (Pr_Player.Pr_TeamScript.Pr_GameRules.IsGamePlaying () == false) 
		{
			Pr_Player.Pr_Movement.Pr_CantMove = false;
			return;
		}
		
		if (vrpScript == vrcMoveToStartRunLerp) 
		{
			Vector3 _NewPos 										= Vector3.Lerp (vrcLerpStartPosition, vrcStartRunPosition, vrpTime);
			Pr_Player.transform.position 							= _NewPos;
		}
		else if (vrpScript == vrcMoveToJumpPositionLerp) 
		{
			Vector3 _NewPos 										= Vector3.Lerp (vrcLerpStartPosition, vrcPreparedJumpPoisiton, vrpTime);
			Pr_Player.transform.position 							= _NewPos;
		}
		else if (vrpScript == vrcJumpLerp) 
		{
			Vector3 _NewPos 										= Vector3.Lerp (vrcLerpStartPosition, vrcTargetBallPos, vrpTime);
			// Height is kept at ground level; the jump's height comes from the animation alone.
			_NewPos.y 												= 0;
			Pr_Player.transform.position 							= _NewPos;

			// Striking is allowed only in the last quarter of the jump, and is turned off again
			// once the landing is half done.
			if(vrpTime > 0.75f)
				Pr_CanStrike 										= true;
		}
		else 
		{
			Vector3 _NewPos 										= Vector3.Lerp (vrcLerpStartPosition, vrcJumpLandingPosition, vrpTime);
			Pr_Player.transform.position 							= _NewPos;
			
			if (vrpTime > 0.5f)
				Pr_CanStrike 										= false;
		}

		Pr_Player.Pr_Animation.LookForward ();
	}

	#endregion

	#region Actions

	/// <summary>
	/// Gets the time sequence for strike on postion.
	/// </summary>
	/// <returns>The time sequence for strike on postion.</returns>
	/// <param name="vrpTarget">Vrp target.</param>
	/// <param name="vrpTimeToTarget">Vrp time to target.</param>
	public float GetTimeSequenceForStrikeOnPostion(Vector3 vrpTarget, float vrpTimeToTarget)
	{
		// Repeats the same steps as PrepareForStrikeOnPosition but without starting anything, so
		// callers can check whether the sequence fits.
		Vector3 _Vector_NewTarget 										    = GetTransformedPlayerRightHandPosition(vrpTarget);

		float _TimeToTarget 												= vrpTimeToTarget;
		
		Vector3 _vector_pointInFrontOfNetInDistance1						= GetPositionInFrontOfNetInDistance(_Vector_NewTarget, 1);
		Vector3 _Vector_LandingPosition 									= GetLandingPosition(_vector_pointInFrontOfNetInDistance1, _Vector_NewTarget, -1);
		Vector3 _vector_pointInFrontOfNetInDistance2						= GetPositionInFrontOfNetInDistance(_vector_pointInFrontOfNetInDistance1, 0.5f);
		
		float _DelayToStrike												= Pr_TimeStrike;
		
		float _MaxTimeToNewTarget 											= _TimeToTarget - _DelayToStrike;
		
		float _PlayerMovementSpeed 											= Pr_Player.Pr_Movement.GetPlayerMovementSpeedDependOfType (En_PlayerMovementType.NORMAL);
		float _TimeFromStartToJumpPos 										= Pr_Player.Pr_Movement.CalculateTimePlayerNeedToGetToPosition (_vector_pointInFrontOfNetInDistance2, _vector_pointInFrontOfNetInDistance1, _PlayerMovementSpeed);
		float _DistanceToRunPosition 										= Pr_Player.Pr_Movement.CalculateTimePlayerNeedToGetToPosition (Pr_Player.transform.position, _vector_pointInFrontOfNetInDistance2, _PlayerMovementSpeed);

		// Total time is run to the start point, plus the run-up, plus the strike time. Example:
		// 1.2 + 0.4 + 0.5 = 2.1 seconds.
		float _TimeSequence 												= _DistanceToRunPosition + _TimeFromStartToJumpPos + _DelayToStrike;
		return _TimeSequence;
	}

	/// <summary>
	/// Prepares for strike on position.
	/// </summary>
	/// <param name="vrpTarget">Vrp target.</param>
	/// <param name="vrpTimeToTarget">Vrp time to target.</param>
	/// <param name="vrpBall">Vrp ball.</param>
	/// <param name="vrpImitate">If set to <c>true</c> vrp imitate.</param>
	/// <param name="vrpSwipe">If set to <c>true</c> vrp swipe.</param>
	public void PrepareForStrikeOnPosition(Vector3 vrpTarget, float vrpTimeToTarget, BallScript vrpBall, bool vrpImitate = false, bool vrpSwipe = false)
	{
		Pr_UsePassUpAnimation               = false;
		Pr_Imitate 							= vrpImitate;
		Pr_Swipe 							= vrpSwipe;
		// Targets more than 4.5 from the net, or players with no nominal position, use a pass-up
		// instead of a jump attack.
		if (Mathf.Abs(vrpTarget.z) > 4.5f || Pr_Player.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition == PlayerNominalPosition.None)
		{
			Pr_UsePassUpAnimation           = true;
			Pr_Player.Pr_Movement.StopMovement();
			Pr_Player.Pr_Movement.MovePlayerToPosition(vrpTarget, En_PlayerMovementType.NORMAL, false, false);
			PrepareForPassTopOnPosition(vrpTarget, vrpTimeToTarget);
		}
		else 
		{
			Pr_CanStrike 						= false;
			Pr_Player.Pr_Movement.StopMovement ();

			vrcTargetBallPos 					= GetTransformedPlayerRightHandPosition(vrpTarget);
			vrcTargetTime 						= vrpTimeToTarget;

			// Raised before the path is worked out, with the target as given rather than shifted
			// for the hand.
			InvokeEvent (En_EventsNames.PlayerPreparingForStrike, vrpTarget, new PlayerActionStrikeInfo(this));

			//Data
			vrcPreparedJumpPoisiton 			= GetPositionInFrontOfNetInDistance (vrcTargetBallPos, 1);

			vrcJumpLandingPosition 				= GetLandingPosition (vrcPreparedJumpPoisiton, vrcTargetBallPos, -1);

			// The order matters: the jump point comes from the target, and the run start point
			// comes from the jump point.
			vrcStartRunPosition 				= GetPositionInFrontOfNetInDistance (vrcPreparedJumpPoisiton, 0.5f);

			float _DelayToStrike 				= Pr_TimeStrike;
	
			float _MaxTimeToNewTarget 			= vrcTargetTime - _DelayToStrike;

			float _PlayerMovementSpeed 			= Pr_Player.Pr_Movement.GetPlayerMovementSpeedDependOfType (En_PlayerMovementType.NORMAL);
			vrcTimeFromStartToJumpPos 			= Pr_Player.Pr_Movement.CalculateTimePlayerNeedToGetToPosition (vrcStartRunPosition, vrcPreparedJumpPoisiton, _PlayerMovementSpeed);
			float _DistanceToRunPosition 		= Pr_Player.Pr_Movement.CalculateTimePlayerNeedToGetToPosition (Pr_Player.transform.position, vrcStartRunPosition, _PlayerMovementSpeed);
		
			// The slack is the time left before the strike, after the run-up. If the player cannot
			// reach the start point within it, there is no wait and the strike comes late.
			float _TimeLeft 					= _MaxTimeToNewTarget - vrcTimeFromStartToJumpPos;

			if (_DistanceToRunPosition < _TimeLeft)
				vrcDelayRunToJumpPos 			= _TimeLeft - _DistanceToRunPosition;
			else
				vrcDelayRunToJumpPos 			= 0;

			vrcLerpStartPosition 				= Pr_Player.transform.position;
			vrcMoveToStartRunLerp.StartLerp 	(_DistanceToRunPosition);
		}
	}

	#endregion

	#region Others
	
	/// <summary>
	/// Determines whether this instance is team up.
	/// </summary>
	/// <returns><c>true</c> if this instance is team up; otherwise, <c>false</c>.</returns>
	private bool IsTeamUp()
	{
		return Pr_Player.Pr_TeamScript.IsTeamUp;
	}

	/// <summary>
	/// Gets the landing position.
	/// </summary>
	/// <returns>The landing position.</returns>
	/// <param name="vrpJumpPreparePos">Vrp jump prepare position.</param>
	/// <param name="vrpTargetBallPosition">Vrp target ball position.</param>
	/// <param name="vrpDistance">Vrp distance.</param>
	private Vector3 GetLandingPosition(Vector3 vrpJumpPreparePos, Vector3 vrpTargetBallPosition, float vrpDistance)
	{
		Vector3 _newDirext 													= vrpJumpPreparePos - vrpTargetBallPosition;
		// Normalize is called before y is cleared, so the flat direction can be shorter than 1
		// unit when the points differ in height.
		_newDirext.Normalize 												();
		_newDirext.y 														= 0;


		Vector3 _Position 													= MoveVectorInDirection(vrpTargetBallPosition, _newDirext, vrpDistance);
		// Keeps the landing point at least 0.2 on the player's own side of z = 0, so the player
		// does not land over the net line.
		if (IsTeamUp () == true) 
		{
			if (_Position.z < 0.2f)
				_Position.z 												= Mathf.Max (0.2f, vrpTargetBallPosition.z);
		} 
		else 
		{
			if (_Position.z > -0.2f)
				_Position.z 												= Mathf.Min (-0.2f, vrpTargetBallPosition.z);
		}

		_Position 															= new Vector3 (_Position.x, 0, _Position.z);
		return _Position;
	}

	/// <summary>
	/// Gets the angle player for ball position.
	/// </summary>
	/// <returns>The angle player for ball position.</returns>
	/// <param name="vrpBallTargetPos">Vrp ball target position.</param>
	private float GetAnglePlayerForBallPosition(Vector3 vrpBallTargetPos)
	{
		Vector2 _ScreenPosition 			= new Vector2 (Pr_Player.transform.position.x, Pr_Player.transform.position.z);
		Vector2 _BallTarget 				= new Vector2 (vrpBallTargetPos.x, vrpBallTargetPos.z);
		
		Vector2 _SceenDirection 			= _BallTarget - _ScreenPosition;
		
		Vector2 _UpVector 					= Vector3.up;
		float _ForawardUp 					= _BallTarget.y < _ScreenPosition.y ? -1 : 1;
		float _Angle 						= Vector2.Angle (_UpVector, _SceenDirection) * _ForawardUp;
		
		
		return _Angle;
	}
	
	/// <summary>
	/// Gets the transformed player right hand position.
	/// </summary>
	/// <returns>The transformed player right hand position.</returns>
	/// <param name="vrpPlayerSupposedPosition">Vrp player supposed position.</param>
	private Vector3 GetTransformedPlayerRightHandPosition(Vector3 vrpPlayerSupposedPosition)
	{

		// Moves the target to where the right hand hits: half a unit sideways and 0.75 along z,
		// mirrored for the two teams.
		if (IsTeamUp () == true) 
		{
			vrpPlayerSupposedPosition              	+= new Vector3 (0.5f,0,0.75f);
		} 
		else 
		{
			vrpPlayerSupposedPosition              	+= new Vector3 (-0.5f,0,-0.75f);
		}
		
		return vrpPlayerSupposedPosition;
	}
	
	/// <summary>
	/// Gets the position in front of net in distance.
	/// </summary>
	/// <returns>The position in front of net in distance.</returns>
	/// <param name="vrpTargetBallPosition">Vrp target ball position.</param>
	private Vector3 GetPositionInFrontOfNetInDistance(Vector3 vrpTargetBallPosition, float vrpDistance)
	{
		Vector3 _Position 			= new Vector3 (vrpTargetBallPosition.x, 0, vrpTargetBallPosition.z);
		Vector3 _Direction;

		// Forward for the team marked up, back for the other, so a positive distance always moves
		// away from the net line toward that team.
		if(IsTeamUp() == true)
			_Direction 				= Vector3.forward;
		else
			_Direction 				= Vector3.back;
		
		return MoveVectorInDirection (_Position, _Direction, vrpDistance);
	}

	/// <summary>
	/// Moves the vector in direction.
	/// </summary>
	/// <returns>The vector in direction.</returns>
	/// <param name="vrpVector">Vrp vector.</param>
	/// <param name="vrpDirection">Vrp direction.</param>
	/// <param name="vrpMaxDistance">Vrp max distance.</param>
	public static Vector3 MoveVectorInDirection(Vector3 vrpVector, Vector3 vrpDirection, float vrpMaxDistance)
	{
		Vector3 _NewPointInFrontOfTheNetInDistance1 	= vrpVector;
		_NewPointInFrontOfTheNetInDistance1				+= vrpDirection * vrpMaxDistance;
		
		return _NewPointInFrontOfTheNetInDistance1;
	}

	/// <summary>
	/// Strikes to position.
	/// </summary>
	/// <param name="vrpBall">Vrp ball.</param>
	/// <param name="vrpPosition">Vrp position.</param>
	/// <param name="vrpPercentRadiusAccuracy">Vrp percent radius accuracy.</param>
	/// <param name="vrpTimeToTarget">Vrp time to target.</param>
	/// <param name="vrpWasForceOverflow">If set to <c>true</c> vrp was force overflow.</param>
	/// <param name="vrpPassValues">Vrp pass values.</param>
	public bool StrikeToPosition(BallScript vrpBall, Vector3 vrpPosition, float vrpPercentRadiusAccuracy, float vrpTimeToTarget, bool vrpWasForceOverflow, TeamPassValues vrpPassValues)
	{
		// Strikes by the same player twice in a row are refused. Striking needs the jump window to
		// be open and an animation to be able to start.
		if (Pr_Player == vrpBall.Pr_LastPlayerTouchedBall)
			return false;
		if (Pr_CanStrike == false)
			return false;
		if (CanStartAnimation () == false)
			return false;

		Pr_Player.Pr_Movement.StopMovement ();

		return ForceStrikeToPos(vrpBall, vrpPosition, vrpPercentRadiusAccuracy, vrpTimeToTarget, vrpWasForceOverflow, vrpPassValues);
	}

	/// <summary>
	/// forces the strike to position.
	/// </summary>
	/// <returns><c>true</c>, if strike to position was forced, <c>false</c> otherwise.</returns>
	/// <param name="vrpBall">Vrp ball.</param>
	/// <param name="vrpPosition">Vrp position.</param>
	/// <param name="vrpPercentRadiusAccuracy">Vrp percent radius accuracy.</param>
	/// <param name="vrpTimeToTarget">Vrp time to target.</param>
	/// <param name="vrpWasForceOverflow">If set to <c>true</c> vrp was force overflow.</param>
	public bool ForceStrikeToPos(BallScript vrpBall, Vector3 vrpPosition, float vrpPercentRadiusAccuracy, float vrpTimeToTarget, bool vrpWasForceOverflow, TeamPassValues vrpPassValues)
	{
		if (Pr_Player == vrpBall.Pr_LastPlayerTouchedBall)
			return false;
		if (CanStartAnimation () == false)
			return false;
		
		vrpBall.ResetBallVelocity 										();
		
		Vector3 _BallPos												= vrpBall.transform.position;
		// The ball is raised to at least 3.1 so the hit always starts from above that height.
		if (_BallPos.y < 3.1f)
			_BallPos.y 													= 3.1f;
		
		vrpBall.transform.position 										= _BallPos;
		
		Vector3 _BallToPosSpeedVector 									= vrpBall.CalculateBestThrowSpeed (vrpPosition, vrpTimeToTarget);
		
		PlayerTouchedBallInfo _PlayerTouchedBallInfo 					= new PlayerTouchedBallInfo ();
		
		_PlayerTouchedBallInfo.Pr_BallVelocity 							= _BallToPosSpeedVector;
		_PlayerTouchedBallInfo.Pr_TouchType 							= En_PlayerTouchType.Strike;
		_PlayerTouchedBallInfo.Pr_PlayerTouched 						= Pr_Player;
		_PlayerTouchedBallInfo.Pr_TargetPostion 						= vrpPosition;
		_PlayerTouchedBallInfo.Pr_TargetTime 							= vrpTimeToTarget;
		_PlayerTouchedBallInfo.Pr_WasForceOverflow 						= vrpWasForceOverflow;
		_PlayerTouchedBallInfo.Pr_SupposedTarget 						= vrpPosition;
		_PlayerTouchedBallInfo.Pr_SupposedTargetTime 					= vrpTimeToTarget;
		_PlayerTouchedBallInfo.Pr_PercentAccuracy 						= vrpPercentRadiusAccuracy;
        _PlayerTouchedBallInfo.Pr_TimeActionWorstValue                  = vrpPassValues.GetLongestTimeValue();
        _PlayerTouchedBallInfo.Pr_PercentPassStrenght                   = PlayerTouchedBallInfo.CalculatePercentOfPassStrenght (vrpTimeToTarget, vrpPassValues);

		// The action time is updated before force is added and the events are raised.
		Pr_Player.UpdateTimeLastAction									();
        
		vrpBall.AddForce 												(_BallToPosSpeedVector, vrpTimeToTarget);
		
		Pr_Player.Pr_Sound.PlayAttack 									();
		
		InvokeEvent														(En_EventsNames.PlayerTouchedBallPrevious, _PlayerTouchedBallInfo, Pr_Player);
		InvokeEvent														(En_EventsNames.PlayerTouchedBall, _PlayerTouchedBallInfo, Pr_Player);

        return true;
	}

	#endregion
}
