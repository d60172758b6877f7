/*
 * Shared timing for player ball actions: each timing property scales an animation's length down to
 * the frame where the ball is hit. The prepare methods start bounce animations late enough that
 * this frame meets the ball's arrival, and only when the rules say play is on.
 */
using UnityEngine;

public class PlayerActionBase : EventsBase, I_Player {

	public PlayerScript Pr_Player { get; internal set; }

	/// <summary>
	/// Each pair gives a clip's total frame count and the frame at which the ball is touched.
	/// </summary>
	private int FramesOnPassTopAnimation = 32;
	private int FramePassTop = 15;

	private int FramesOnPassDownAnimation = 29;
	private int FramePassDown = 11;

	private int FramesOnStrikeAnimation = 39;
	private int FrameStrike = 29;

	private int FramesOnTrickAnimation = 22;
	private int FrameTrickStrike = 19;

	#region Init

	public void Init(PlayerScript vrpPlayer) {
		this.Pr_Player = vrpPlayer;
	}

	#endregion

	public float Pr_TimeStrike {
		get {
			// Example: a 1.3 s attack clip gives 1.3 / 39 * 29, about 0.97 s to contact.
			return Pr_Player.Pr_Animation.GetAnimationTime(En_PlayerAnimationType.AttackJump) / FramesOnStrikeAnimation * FrameStrike;
		}
	}
	public float Pr_TimeTrick {
		get {
			return Pr_Player.Pr_Animation.GetAnimationTime(En_PlayerAnimationType.Trick) / FramesOnTrickAnimation * FrameTrickStrike;
		}
	}

	public float Pr_TimePassTop {
		get {
			return Pr_Player.Pr_Animation.GetAnimationTime(En_PlayerAnimationType.BallBounceTop) / FramesOnPassTopAnimation * FramePassTop;
		}
	}

	public float Pr_TimePassDown {
		get {
			return Pr_Player.Pr_Animation.GetAnimationTime(En_PlayerAnimationType.BallBounceBottom)  / FramesOnPassDownAnimation * FramePassDown;
		}
	}

	public bool CanStartAnimation() {
		return this.Pr_Player.Pr_TeamScript.Pr_GameRules.IsGameReadyForPlay();
	}

	public void PrepareForPassDownOnPosition(Vector3 vrpPosition, float vrpTimeToTarget) {
		float vrlAnimationTime = this.Pr_TimePassDown;
		// Example: the ball arrives in 1.0 s and contact comes 0.4 s into the clip, so the
		// animation waits 0.6 s.
		float vrlDelay = vrpTimeToTarget - vrlAnimationTime;

		// If the ball arrives before the contact frame could be reached, the animation starts at
		// once and contact comes late.
		if (vrlDelay < 0) {
            if (this.CanStartAnimation())
            {
                Pr_Player.Pr_Animation.StartBallBounceBottom(0f);
            }
            return;
		}
        if (this.CanStartAnimation())
        {
            Pr_Player.Pr_Animation.StartBallBounceBottom(vrlDelay);
        }
    }

	public virtual void PrepareForPassTopOnPosition(Vector3 vrpPosition, float vrpTimeToTarget) {
		float vrlAnimationTime = this.Pr_TimePassTop;
		float vrlDelay = vrpTimeToTarget - vrlAnimationTime;

		if (vrlDelay < 0) {
            if (this.CanStartAnimation())
            {
                Pr_Player.Pr_Animation.StartBallBounceTop(0f);
            }
            return;
		}
        if (this.CanStartAnimation())
        {
            Pr_Player.Pr_Animation.StartBallBounceTop(vrlDelay);
        }
    }	
}
