using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityReferences;

/// <summary>
/// Script that summ all player acitons when is a player service a ball.
/// </summary>
public class PlayerActionServe : EventsBase, I_Player
{
	/// <summary>
	/// The throw ball time.
	/// </summary>
	public float 						ThrowBallTime					= 0.6f;
	/// <summary>
	/// The serve without jump delay.
	/// </summary>
	public float 						ServeWithoutJumpDelay			= 0.5f;

	#region Private Properties

	/// <summary>
	/// The position where start throw ball.
	/// </summary>
	private Vector3 											vrcThrowBallStartPosition;
	/// <summary>
	/// The position where end the throw of ball.
	/// </summary>
	private Vector3 											vrcThrowBallEndPosition;
	/// <summary>
	/// The position when the player start servig.
	/// </summary>
	private Vector3 											vrcPlayerServeStartPosition;
	/// <summary>
	/// The position when player end serving.
	/// </summary>
	private Vector3 											vrcPlayerServeEndPosition;
	/// <summary>
	/// The target ball position.
	/// </summary>
	private Vector3 											vrcTargetBallPosition;
	/// <summary>
	/// The time what a ball will travel time to target.
	/// </summary>
	private float 												vrcTimeToTarget;
	/// <summary>
	/// Was serve forced overflow?
	/// </summary>
	private bool 												vrcWasForceOverflow;
	/// <summary>
	/// The percent radius accuracy.
	/// </summary>
	private float 												vrcPercentRadiusAccuracy;
	/// <summary>
	/// The ball position lerp.
	/// </summary>
	private LerpScript 											vrcBallPositionLerp		= null;
	/// <summary>
	/// The position lerp.
	/// </summary>
	private LerpScript 											vrcPlayerPositionLerp;
	/// <summary>
	/// The time start animation serve.
	/// </summary>
	private float												vrcTimeStartAnimationServe = 0;
	/// <summary>
	/// The with jump.
	/// </summary>
	private bool 												vrcWithJump;

	#endregion

	#region Properties

	/// <summary>
	/// The pr player.
	/// </summary>
	public PlayerScript 										Pr_Player						{get; internal set;}
	/// <summary>
	/// The pr ball.
	/// </summary>
	public BallScript 											Pr_Ball 						{get; internal set;}
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="PlayerActionServe"/> pr serve position set.
	/// </summary>
	/// <value><c>true</c> if pr serve position set; otherwise, <c>false</c>.</value>
	public bool 												Pr_ServePositionSet				{ get; set; }

	#endregion

	#region Public Methods

	/// <summary>
	/// Init the specified vrpPlayer.
	/// </summary>
	/// <param name="vrpPlayer">Vrp player.</param>
	public void Init(PlayerScript vrpPlayer)
	{
		Pr_Player 					= vrpPlayer;
		Pr_Ball 					= FindObjectOfType<BallScript> ();

		InitPositionBallLerp ();
		InitPositionPlayerLerp ();
	}

	#endregion

	#region Init Scripts

	/// <summary>
	/// Inits the position ball lerp.
	/// </summary>
	private void InitPositionBallLerp()
	{
		// Guarded so a second Init does not add the ball handlers again; the player lerp below has
		// no guard and is rebuilt on every call.
		if (vrcBallPositionLerp == null)
		{
			vrcBallPositionLerp 							= new LerpScript ();
			vrcBallPositionLerp.Pr_LerpForwardAndBackward 	= false;
			vrcBallPositionLerp.Pr_Forward 					= true;
			vrcBallPositionLerp.Pr_UseUnscaledTime 			= false;
			vrcBallPositionLerp.Ev_ValueChanged 			+= OnBallPositionLerp;
			vrcBallPositionLerp.Ev_StateChanged 			+= OnBallPositionLerpStateChanged;
		}
	}

	/// <summary>
	/// Inits the position player lerp.
	/// </summary>
	private void InitPositionPlayerLerp()
	{
		vrcPlayerPositionLerp 							= new LerpScript ();
		vrcPlayerPositionLerp.Pr_LerpForwardAndBackward = false;
		vrcPlayerPositionLerp.Pr_Forward 				= true;
		vrcPlayerPositionLerp.Pr_UseUnscaledTime 		= false;
		vrcPlayerPositionLerp.Ev_ValueChanged 			+= OnPlayerPositionLerp;
	}

	#endregion

	#region Position Lerp Events

	/// <summary>
	/// Raises the ball position lerp state changed event.
	/// </summary>
	/// <param name="vrpScript">Vrp script.</param>
	/// <param name="vrpForward">If set to <c>true</c> vrp forward.</param>
	/// <param name="vrpStarted">If set to <c>true</c> vrp started.</param>
	private void OnBallPositionLerpStateChanged(LerpScript vrpScript, bool vrpForward, bool vrpStarted)
	{
		// A stop report triggers the serve. A start report begins the jump animation at once only
		// when no mid-throw start time is pending (value zero).
		if (vrpStarted == false)//Ended
			OnThrowBallEnd();
		else if(Mathf.Approximately(vrcTimeStartAnimationServe, 0) == true)
			StartServeAnimation (true, vrcThrowBallEndPosition);
	}

	/// <summary>
	/// Raises the ball position lerp event.
	/// </summary>
	/// <param name="vrpScript">Vrp script.</param>
	/// <param name="vrpForward">If set to <c>true</c> vrp forward.</param>
	/// <param name="vrpTime">Vrp time.</param>
	private void OnBallPositionLerp(LerpScript vrpScript, bool vrpForward, float vrpTime)
	{
		Vector3 _NewPos 									= Vector3.Lerp (vrcThrowBallStartPosition, vrcThrowBallEndPosition, vrpTime);
		Pr_Ball.transform.position 							= _NewPos;

		// A non-zero start time means the jump animation must begin partway through the toss so
		// the strike lines up with the ball's arrival at the top.
		if(Mathf.Approximately(vrcTimeStartAnimationServe, 0) == false)
		{
			if (Mathf.Approximately (vrpTime, vrcTimeStartAnimationServe) == true) 
			{
				StartAnimationServeFromLerpValue ();
			}
			else if (vrpTime >= vrcTimeStartAnimationServe - 0.05f) 
			{
				StartAnimationServeFromLerpValue ();
			}
		}
	}

	/// <summary>
	/// Starts the animation serve from lerp value.
	/// </summary>
	private void StartAnimationServeFromLerpValue()
	{
		// Zeroed first so later lerp steps and the end-of-lerp handler do not start the animation
		// a second time.
		vrcTimeStartAnimationServe 										= 0;
		StartServeAnimation (true, vrcThrowBallEndPosition);
	}

	/// <summary>
	/// Raises the player position lerp event.
	/// </summary>
	/// <param name="vrpScript">Vrp script.</param>
	/// <param name="vrpForward">If set to <c>true</c> vrp forward.</param>
	/// <param name="vrpTime">Vrp time.</param>
	private void OnPlayerPositionLerp(LerpScript vrpScript, bool vrpForward, float vrpTime)
	{
		Vector3 _NewPos 											= Vector3.Lerp (vrcPlayerServeStartPosition, vrcPlayerServeEndPosition, vrpTime);
		Pr_Player.transform.position 								= _NewPos;
	}

	#endregion

	#region Others Serve

	/// <summary>
	/// Throws up ball.
	/// </summary>
	public void ThrowUpBall()
	{
		StartThrowBallLerp (true);
		StartMovePlayerLerp (true);
	}

	/// <summary>
	/// Serves to position.
	/// </summary>
	/// <param name="vrpTargetBallPosition">Vrp target ball position.</param>
	/// <param name="vrpTimeToTarget">Vrp time to target.</param>
	/// <param name="vrpWithJump">If set to <c>true</c> vrp with jump.</param>
	/// <param name="vrpPercentRadiusAccuracy">Vrp percent radius accuracy.</param>
	/// <param name="vrpWasForceOverflow">If set to <c>true</c> vrp was force overflow.</param>
	/// <param name="vrpStartAnimations">If set to <c>true</c> vrp start animations.</param>
	public void ServeToPosition(Vector3 vrpTargetBallPosition, float vrpTimeToTarget, bool vrpWithJump, float vrpPercentRadiusAccuracy, bool vrpWasForceOverflow, bool vrpStartAnimations)
	{
		Pr_ServePositionSet 										= true;
		vrcTargetBallPosition 										= vrpTargetBallPosition;
		vrcTimeToTarget 											= vrpTimeToTarget;
		vrcPercentRadiusAccuracy 									= vrpPercentRadiusAccuracy;
		vrcWasForceOverflow 										= vrpWasForceOverflow;

		// With animations off, only the target, time, accuracy and overflow flag are stored, and
		// the jump flag keeps its old value.
		if (vrpStartAnimations == true)
		{
			vrcWithJump 											= vrpWithJump;
			if (vrpWithJump == true)
			{
				StartThrowBallLerp (false);
				StartMovePlayerLerp (false);
			}
			else
			{
				// The delay is shortened by the strike-up time so the hit frame of the animation
				// falls when the coroutine below calls StartServe.
				StartServeAnimation (false, Pr_Ball.transform.position, ServeWithoutJumpDelay - Pr_Player.Pr_Animation.Pr_TimeStrikeUp);
				StartCoroutine (StartServeDelay (ServeWithoutJumpDelay));
			}
		}
	}

	/// <summary>
	/// Serves to position.
	/// </summary>
	private void ServeToPosition()
	{
		// Stops a second serve touch by the same player, for example when the toss end and the
		// delay both reach StartServe.
		if (Pr_Player == Pr_Ball.Pr_LastPlayerTouchedBall)
			return;
        
		Pr_Player.Pr_Movement.StopMovement ();
		Pr_Ball.ResetBallVelocity ();
            
		Vector3 _BallPos									= Pr_Ball.transform.position;
		// With no aimed target, the ball goes to a point 3 units from this object's z toward z =
		// 0, arriving in 0.8 seconds. Example: z = -7 gives a target at z = -4.
		if (Pr_ServePositionSet == false)
		{
			vrcTargetBallPosition 							= transform.position;
			if (vrcTargetBallPosition.z < 0)
				vrcTargetBallPosition.z 					+= 3;
			else
				vrcTargetBallPosition.z 					-= 3;
                
			vrcTimeToTarget 								= 0.8f;
		}
		else 
		{
			// An aimed serve always leaves from height 3.1, whatever height the toss reached.
			_BallPos.y 										= 3.1f;
		}
        
		Pr_Ball.transform.position 							= _BallPos;
            
		// The velocity is worked out after the ball is moved, because it depends on where the ball
		// starts.
		Vector3 _BallToPosSpeedVector 						= Pr_Ball.CalculateBestThrowSpeed (vrcTargetBallPosition, vrcTimeToTarget);
            
		PlayerTouchedBallInfo _PlayerTouchedBallInfo 		= new PlayerTouchedBallInfo();
            
		_PlayerTouchedBallInfo.Pr_BallVelocity 				= _BallToPosSpeedVector;
		_PlayerTouchedBallInfo.Pr_TouchType 				= En_PlayerTouchType.Serve;
        _PlayerTouchedBallInfo.Pr_PlayerTouched 			= Pr_Player;
        _PlayerTouchedBallInfo.Pr_TargetPostion 			= vrcTargetBallPosition;
        _PlayerTouchedBallInfo.Pr_TargetTime 				= vrcTimeToTarget;
        _PlayerTouchedBallInfo.Pr_WasForceOverflow 			= vrcWasForceOverflow;
        _PlayerTouchedBallInfo.Pr_SupposedTarget 			= vrcTargetBallPosition;
        _PlayerTouchedBallInfo.Pr_SupposedTargetTime 		= vrcTimeToTarget;
        _PlayerTouchedBallInfo.Pr_PercentAccuracy 			= vrcPercentRadiusAccuracy;
        _PlayerTouchedBallInfo.Pr_TimeActionWorstValue 		= Pr_Player.Pr_TeamScript.GamePlayController.Serve.PassValues.GetLongestTimeValue();
        _PlayerTouchedBallInfo.Pr_PercentPassStrenght       = PlayerTouchedBallInfo.CalculatePercentOfPassStrenght(vrcTimeToTarget, Pr_Player.Pr_TeamScript.GamePlayController.Serve.PassValues);
		Pr_Ball.AddForce (_BallToPosSpeedVector, vrcTimeToTarget);

		Pr_Player.Pr_Sound.PlayServe ();

		// The "Previous" event is raised before the main touch event, so its listeners see the
		// touch first.
		InvokeEvent(En_EventsNames.PlayerTouchedBallPrevious, _PlayerTouchedBallInfo, Pr_Player);
		InvokeEvent(En_EventsNames.PlayerTouchedBall, _PlayerTouchedBallInfo, Pr_Player);
        
		// A default serve resets the serve controller here. An aimed serve leaves that to whoever
		// set the position.
		if(Pr_ServePositionSet == false)
			Pr_Player.Pr_TeamScript.GamePlayController.Serve.Reset ();
        
		Pr_Player.Pr_ColliderActions.Pr_IgnoreAll           = false;
	}

	#endregion

	#region Move Player For Throw

	/// <summary>
	/// Starts the move player lerp.
	/// </summary>
	/// <param name="vrpLong">If set to <c>true</c> vrp long.</param>
	private void StartMovePlayerLerp(bool vrpLong = false)
	{
		// Start and end both begin at the player's current position, and only z is then changed,
		// so the run-up stays in line along x and y.
		vrcPlayerServeStartPosition 									= vrcPlayerServeEndPosition = Pr_Player.transform.position;
		vrcPlayerServeEndPosition.z 									= CalculateServeEndPositionZ (vrpLong, false);
		// Stops any lerp still running before it is restarted with the new positions.
		vrcPlayerPositionLerp.Pr_Lerping 								= false;
		
		float _TimeLerping 												= ThrowBallTime;
		if (vrpLong == true)
			_TimeLerping 												= GetLongThrowBallTime ();
		
		// The run animation plays for the whole move; the jump animation is started separately by
		// the ball toss.
		Pr_Player.Pr_Animation.StartRunAnimation (0, false);
		
		vrcPlayerPositionLerp.StartLerp (_TimeLerping);
	}

	private float GetLongThrowBallTime()
	{
		float _DefaultTimeToEnd = Pr_Player.Pr_TeamScript.Pr_GameRules.Pr_RulesMatchDifficulty.GetValuesForCurrentDifficulty ().FORCE_PROGRESS_TIME_FROM_MAX_TO_MIN;
		// Example: a difficulty value of 2 seconds gives a long toss of 3.2 seconds.
		return _DefaultTimeToEnd * 1.6f;
	}

	#endregion

	#region Throw Ball

	/// <summary>
	/// Starts the throw ball lerp.
	/// </summary>
	/// <param name="vrpLong">If set to <c>true</c> vrp long.</param>
	private void StartThrowBallLerp(bool vrpLong = false)
	{
		vrcThrowBallStartPosition 												= vrcThrowBallEndPosition = Pr_Ball.transform.position;
		// The ball's end z is set 0.9 further behind the back corner than the player's, with 0.2
		// more for a long toss.
		vrcThrowBallEndPosition.z 												= CalculateServeEndPositionZ (vrpLong, true);
		// A random extra 0.1 to 0.2 on height makes each toss peak at a slightly different height.
		vrcThrowBallEndPosition.y 												= MatchConstants.SERVE_THROW_BALL_Y_POSITION + UnityEngine.Random.Range (0.1f, 0.2f);
		vrcBallPositionLerp.Pr_Lerping 											= false;
		
		float _TimeLerping 														= ThrowBallTime;
		if (vrpLong == true)
			_TimeLerping 														= GetLongThrowBallTime ();
		
		// The animation starts the strike time before the toss ends, stored as a fraction of the
		// toss, so the strike lands at the top of the toss. If the result is zero, the animation
		// starts when the lerp starts instead.
		vrcTimeStartAnimationServe 												= (_TimeLerping - Pr_Player.Pr_ActionStrikeNew.Pr_TimeStrike) / _TimeLerping;
		vrcBallPositionLerp.StartLerp (_TimeLerping);
	}
    
	/// <summary>
	/// Raises the throw ball end event.
	/// </summary>
	private void OnThrowBallEnd()
	{
		StartServe ();
	}
    
	/// <summary>
	/// Starts the serve.
	/// </summary>
	private void StartServe()
	{
		// The player is turned to face the target before the touch event goes out.
		Pr_Player.Pr_Animation.LookAtPoint (vrcTargetBallPosition);
		ServeToPosition ();
		MovePlayerBackToHisPosition (Pr_Player);
	}

	#endregion

	#region Serve Delay

	/// <summary>
	/// Starts the serve delay.
	/// </summary>
	/// <returns>The serve delay.</returns>
	/// <param name="vrpDelayTime">Vrp delay time.</param>
	private IEnumerator StartServeDelay(float vrpDelayTime)
	{
		yield return new WaitForSeconds (vrpDelayTime);

		StartServe ();
	}

	#endregion

	/// <summary>
	/// Starts the serve animation.
	/// </summary>
	private void StartServeAnimation(bool vrpWithJump, Vector3 vrpLookPosition, float vrpDelay = 0)
	{
		// The delay is passed on to the animation component, which applies it.
		Pr_Player.Pr_Animation.StartServeAnimation (vrpWithJump, vrpDelay);
		Pr_Player.Pr_Animation.LookAtPoint (vrpLookPosition);
	}

	/// <summary>
	/// Moves the player back to his position.
	/// </summary>
	/// <param name="vrpPlayer">Vrp player.</param>
	protected void MovePlayerBackToHisPosition(PlayerScript vrpPlayer)
	{
		// Moves the whole team into the defend positions, not just the server; the parameter is
		// not used.
		TeamScript _Team 					= Pr_Player.Pr_TeamScript;
		_Team.Pr_Positions.MovePlayersToPositions (_Team.Pr_Positions.Pr_CurrentPositionSet.GetPositionsDefend ());
	}

	/// <summary>
	/// Calculates the end position where serve finish.
	/// </summary>
	/// <returns>The serve end position.</returns>
	/// <param name="vrpLong">If set to <c>true</c> vrp long.</param>
	/// <param name="vrpForBall">If set to <c>true</c> vrp for ball.</param>
	private float CalculateServeEndPositionZ(bool vrpLong, bool vrpForBall)
	{
		TeamScript _Team 					= Pr_Player.Pr_TeamScript;
		Vector3 _CornerBackPosition 		= _Team.Zone.Pr_CornerBackRight;
		// Offsets are negative for the team marked up and flipped for the other team, so the end
		// point is always outside that team's back corner. Example: for the ball on a long toss
		// the offset is -1.2.
		float _AddNum 						= -0.1f;
		if (vrpForBall == true)
			_AddNum 						-= 0.9f;
		if (vrpLong == true)
			_AddNum 						-= 0.2f;

		float _EndPosZ 						= _CornerBackPosition.z + (_Team.IsTeamUp == false ? -_AddNum : _AddNum);

		return _EndPosZ;
	}

	#region Unity Functions

	private void Update()
	{
		// The ball lerp may still be null if Init has not run yet.
		if (vrcBallPositionLerp != null)
			vrcBallPositionLerp.OnUpdateFunctionCalled ();
		if (vrcPlayerPositionLerp != null)
			vrcPlayerPositionLerp.OnUpdateFunctionCalled ();
	}

	#endregion
}
