/*
 * Runs the sequence shown after a team takes a challenge. The team name blinks on a text canvas,
 * players standing at the disputed ball spot are moved aside, and the camera then zooms to that
 * spot before the judge decision is settled. Two LerpScripts, created in code and ticked from
 * Update, act as timers. The alpha lerp runs back and forth and toggles the text on its direction,
 * and once it has reported MaxRepeatCount forward stops, the zoom lerp runs for TimeOnZoom
 * seconds. When the zoom lerp stops, the ball is reset, the camera goes back to following it and
 * GameRulesChallenge accepts or corrects the decision for the stored team. References are found in
 * Start, so ShowChallengeTakenInfo needs Start to have run.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeTeamTakenInfo : EventsBase
{
    // ********************* Public & Editor Variables *********************
    public Canvas CanvasText;
    public Text TextInfo;

    public int MaxRepeatCount = 3;
    public float TimeOnZoom = 2;
    // ********************* Public & Editor Variables *********************

    // ********************* Private Variables *********************
    private LerpScript vrcLerpScriptAlpha;
    private LerpScript vrcLerpTimeOnZoom;
    /// <summary>
    /// Counts forward stop reports of the alpha lerp since the last ShowChallengeTakenInfo;
    /// reaching MaxRepeatCount starts the zoom.
    /// </summary>
    private int vrcStateChangesCount;
    private int vrcTeamIdTakenChallenge;
    // ********************* Private Variables *********************
    #region Refs
    public GameRulesChallenge Pr_Challenge { get; internal set; }
    public BallShadowScript Pr_BallShadow { get; internal set; }
    public CameraOperatorScript Pr_CameraOperatorScript { get; internal set; }
    #endregion

    #region Unity Methods
    private void Awake()
    {
        vrcLerpScriptAlpha = new LerpScript();
        vrcLerpScriptAlpha.Ev_ValueChanged += OnLerpValueChanged;
        vrcLerpScriptAlpha.Ev_StateChanged += OnLerpStateChanged;

        vrcLerpTimeOnZoom = new LerpScript();
        // The zoom lerp has no value handler; only its stop report is used, as a timer.
        vrcLerpTimeOnZoom.Pr_LerpForwardAndBackward = false;
        vrcLerpTimeOnZoom.Ev_StateChanged += OnLerpStateChanged;

        SetTextVisibility(false);
    }

    private void Start()
    {
        Pr_Challenge = FindObjectOfType<GameRulesChallenge>();
        Pr_CameraOperatorScript = FindObjectOfType<CameraOperatorScript>();
        Pr_BallShadow = FindObjectOfType<BallShadowScript>();
    }
    #endregion

    #region Main Logic
    public void ShowChallengeTakenInfo(TeamScript vrpTeam)
    {
        vrcStateChangesCount = 0;

        if (TextInfo != null)
        {
            string teamName = vrpTeam.Pr_TeamInfo.Pr_Team.GetTeamNameForCurrentLanguage();
            TextInfo.text = "Challenge" + "\n" + teamName;
        }

        vrcTeamIdTakenChallenge = vrpTeam.TeamID;

        SetTextVisibility(true);
        SetCanvasVisible(true);

        // Players are moved aside before the blink starts, giving them the blink time to clear the
        // spot before the zoom.
        FindAndMovePlayerAwayFromTargetPosition();

        vrcLerpScriptAlpha.Pr_LerpForwardAndBackward = true;
        vrcLerpScriptAlpha.StartLerp(0.6f);
    }
    

    private void FindAndMovePlayerAwayFromTargetPosition()
    {
        JudgeManager judgeManager = Pr_Challenge.Pr_GameRules.Pr_Judge;
        // With no recorded judge decision there is no ball spot, so no player is moved.
        if (judgeManager.Pr_JudgeInfo.Pr_LastJudgeDecisiion == null)
        {
            return;
        }

        TeamScript teamDown = Pr_Challenge.Pr_GameRules.Pr_TeamDown;
        TeamScript teamUp = Pr_Challenge.Pr_GameRules.Pr_TeamUp;
        Vector3 ballPosition = judgeManager.Pr_JudgeInfo.Pr_LastJudgeDecisiion.Pr_BallPosition;

        IteratePlayersAndMoveAwayFromPosition(teamDown, ballPosition);
        IteratePlayersAndMoveAwayFromPosition(teamUp, ballPosition);
    }

    private void IteratePlayersAndMoveAwayFromPosition(TeamScript vrpTeam, Vector3 vrpPosition)
    {
        foreach (PlayerScript player in vrpTeam.Pr_CurrentlyPlayingPlayers)
        {
            if (player == null)
            {
                continue;
            }
            // mark player if nearest to ball position
            // accept when player current position is near to the ball or to the end position
            // that may happed when MovePlayer was called before but player hasn't reached destination
            bool playerNearToPosition = Mathf.Abs(Vector3.Distance(player.transform.position, vrpPosition)) < 2f;
            // When the player already has a destination, the test uses that destination instead of
            // the current position, replacing the first result; 2 units is the radius in both
            // cases.
            if (player.Pr_Movement.Pr_EndPos != null)
            {
                playerNearToPosition = Mathf.Abs(Vector3.Distance(vrpPosition, player.Pr_Movement.Pr_EndPos.Value)) < 2f;
            }

            if (playerNearToPosition)
            {
                // stop movement, if player has target
                player.Pr_Movement.StopMovement();

                // Example: ball at (1,0,5) and a player at x 4 on the up team gives a target of
                // (4,0,8); on the other team it gives (4,0,2).
                Vector3 moveVector = Vector3.zero;
                Vector3 pos = vrpPosition;
                pos.x = player.transform.position.x;
                // Down in game view == UP in Field, is back (Vector3.back)
                // Up in game view == DOWN in Field , is forward (Vector3.forward)
                if (vrpTeam.IsTeamUp)
                {
                    moveVector = Vector3.forward;
                }
                else
                {
                    moveVector = Vector3.back;
                }
                
                player.Pr_Movement.MovePlayerToPosition(MoveVectorInDirection(pos, moveVector, 3f), En_PlayerMovementType.NORMAL, false, false);
            }
        }
    }

    private Vector3 MoveVectorInDirection(Vector3 vrpVector, Vector3 vrpDirection, float vrpMaxDistance)
    {
        Vector3 v = vrpVector + (vrpDirection * vrpMaxDistance);
        // Keeps the input height, so any y in the direction is ignored.
        v.y = vrpVector.y;
        return v;
    }

    private void OnLerpStateChanged(LerpScript vrpScript, bool vrpForward, bool vrpStarted)
    {
        if (vrpScript == vrcLerpScriptAlpha)
        {
            // Only stop reports with the forward flag count; with MaxRepeatCount 3, the third such
            // report triggers the zoom.
            if (vrpForward && !vrpStarted)
            {
                vrcStateChangesCount++;
                if (vrcStateChangesCount >= MaxRepeatCount)
                {
                    ZoomToLastBallPosition();
                }
            }
        }
        else if(vrpScript == vrcLerpTimeOnZoom)
        {
            if (!vrpStarted)
            {
                // The end of the zoom timer is when play resumes: the ball is reset, the camera
                // goes back to following it, and the challenge is resolved for the stored team.
                Pr_Challenge.Pr_GameRules.Pr_Ball.ResetBallPosition();
                Pr_CameraOperatorScript.Pr_CameraState = En_CameraState.FOLLOW_BALL;
                Pr_Challenge.AcceptOrCorrectJudgeDecision(vrcTeamIdTakenChallenge);
            }
        }
    }

    private void SetCanvasVisible(bool vrpVisible)
    {
        if (CanvasText != null)
        {
            CanvasText.gameObject.SetActive(vrpVisible);
        }
    }
    private void ZoomToLastBallPosition()
    {
        // Stops the blink and turns off its back-and-forth mode; ShowChallengeTakenInfo turns it
        // back on for the next challenge.
        vrcLerpScriptAlpha.Pr_Lerping = false;
        vrcLerpScriptAlpha.Pr_LerpForwardAndBackward = false;

        SetCanvasVisible(false);

        // Falls back to Vector3.zero when there is no recorded judge decision.
        Vector3 ballPos = Vector3.zero;
        if (Pr_Challenge.Pr_GameRules.Pr_Judge.Pr_JudgeInfo.Pr_LastJudgeDecisiion != null)
        {
            ballPos = Pr_Challenge.Pr_GameRules.Pr_Judge.Pr_JudgeInfo.Pr_LastJudgeDecisiion.Pr_BallPosition;
        }

        Pr_BallShadow.ShowShadowExactlyForJudgeCheck(ballPos);

        Pr_CameraOperatorScript.ZoomTarget(ballPos, 0.25f, 10f);
        vrcLerpTimeOnZoom.StartLerp(TimeOnZoom);
    }
    #endregion

    #region Private Methods
    private void OnLerpValueChanged(LerpScript vrpScript, bool vrpForward, float vrpTime)
    {
        // The text is shown while the lerp runs forward and hidden while it runs backward,
        // producing the blink.
        if (vrpForward)
        {
            SetTextVisibility(true);
        }
        else
        {
            SetTextVisibility(false);
        }
    }

    private void Update()
    {
        vrcLerpScriptAlpha.OnUpdateFunctionCalled();
        vrcLerpTimeOnZoom.OnUpdateFunctionCalled();
    }


    private void SetTextVisibility(bool vrpVisible)
    {
        if (TextInfo == null)
        {
            return;
        }
        TextInfo.gameObject.SetActive(vrpVisible);
    }
    private void SetTextAlpha(float vrpAlpha)
    {
        if (TextInfo == null)
        {
            return;
        }
        Color c = TextInfo.color;
        c.a = vrpAlpha;
        TextInfo.color = c;
    }

    #endregion
}
