/*
 * Runs the break ("motivation talk") in a match, both between sets and inside a set. When both
 * teams report ready after a change, it decides whether to show the break popup. After a finished
 * set it always shows it; inside a set it shows it only when the leading score equals an unused
 * break point from GameRulesMotivationTalkInfo. Once the talk starts, both teams walk to the
 * bullpen, and the last arrival starts a timed coroutine that animates stars over one team's
 * players and then boosts the most-starred ones. A second coroutine with the same duration raises
 * the ready event that resumes play; vrcSetFinished, set by the scored-set handler, decides which
 * ready event that is.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;

public class GameRulesMotivationTalkController : EventsBase, I_GameRules
{
	/// <summary>
	/// Break points for the current set; OnInit swaps in the saved game's instance, so the shown
	/// flags are stored with the save.
	/// </summary>
	public GameRulesMotivationTalkInfo Pr_MotivationTalkInfo { get; set; }
	public BreakPopupManager BreakPopupManager;
	public CameraOperatorScript Pr_CameraOperatorScript { get; internal set; }
	public GameRules Pr_GameRules { get; internal set; }
	/// <summary>
	/// Arrival counters for the bullpen walk, reset at the start of each walk; the talk starts only
	/// when both match their team's playing-player count.
	/// </summary>
	private int vrcPlayersTeamUpGotToTargetPoint = 0;
	private int vrcPlayersTeamDownGotToTargetPoint = 0;
	private bool vrcSetFinished = false;//when team ended set we set this flag. after finish motivation talk we should call ScoredSet from here
	/// <summary>
	/// Snapshot of vrcSetFinished taken when the talk starts. MotivatePlayers runs only after the
	/// star animation ends and must not depend on vrcSetFinished, which
	/// OnTeamMotivationTalkFinished clears.
	/// </summary>
	private bool vrcTalkStartedAfterSetFinished = false;
	
	void Awake()
	{
		// A default info is built only when none is assigned; break points are prepared here only
		// if game rules are already known, otherwise OnInit does it.
		if(Pr_MotivationTalkInfo == null)
		{
			Pr_MotivationTalkInfo = new GameRulesMotivationTalkInfo();
			if(Pr_GameRules != null)
			{
				PrepareAvailableBreakOnPointsForSet();
			}
		}
	}
    void Start()
    {
		Pr_EventsManager.Ev_TeamReadyForNextPlayAfterChange += OnTeamReadyForNextPlayAfterChange;
		Pr_CameraOperatorScript = FindObjectOfType<CameraOperatorScript>();
		Pr_EventsManager.Ev_TeamScoredSet += OnTeamScoredSet;
		Pr_EventsManager.Ev_TeamMotivationTalkStarted += OnTeamMotivationTalkStarted;
		Pr_EventsManager.Ev_TeamMotivationTalkFinished += OnTeamMotivationTalkFinished;
    }
	public void OnInit(GameRules vrpGameRules) 
	{
		Pr_GameRules = vrpGameRules;
		Pr_MotivationTalkInfo = Pr_GameRules.Pr_SavedGame.Pr_Result.Pr_MotivationTalkInfo;
		// An empty list means a fresh result, so break points are generated; a loaded list keeps
		// its shown flags.
		if(Pr_MotivationTalkInfo.Pr_AvailableBreakOnPoints.Count == 0)
		{
			PrepareAvailableBreakOnPointsForSet();
		}
    }
	private void OnTeamMotivationTalkFinished ()
	{
		// After a set the finish raises the scored-set ready event; clearing the flag makes the
		// next talk inside a set raise the normal one.
		if(vrcSetFinished)
		{
			InvokeEvent(En_EventsNames.TeamReadyForNextPlayAfterScoredSet, null, Pr_GameRules.Pr_TeamUp);
			vrcSetFinished = false;
		}
		else
		{
			InvokeEvent(En_EventsNames.TeamReadyForNextPlayAfterMotivationTalk, null, Pr_GameRules.Pr_TeamUp);
		}
	}
	private void OnTeamScoredSet (GameRulesPoints vrpPoints)
	{
		// Break points are rebuilt for the next set only if the match continues.
		if(!Pr_GameRules.Pr_PointsRules.CheckMatchShouldEnd())
		{
			PrepareAvailableBreakOnPointsForSet();
			vrcSetFinished = true;
		}
	}
	private void OnTeamMotivationTalkStarted ()
	{
		Pr_GameRules.Pr_GameState = En_GameState.MotivationTalk;
		var vrlBullpenPosition = BullpenHelper.GetBullpenPosition();
		Pr_CameraOperatorScript.ZoomTarget(vrlBullpenPosition, 1f, 4f);
		MovePlayersToBullpen();

		//report usage
		ReportUsedMotivationTalk();
	}
	private void OnTeamReadyForNextPlayAfterChange(TeamScript vrpSender)
	{
		// The first team to report returns early; the second one passes. Clearing both flags keeps
		// a repeated event from triggering this again.
		if(!Pr_GameRules.Pr_TeamDown.Pr_TeamReadForNextPlayAfterChange || !Pr_GameRules.Pr_TeamUp.Pr_TeamReadForNextPlayAfterChange)
			return;
		Pr_GameRules.Pr_TeamDown.Pr_TeamReadForNextPlayAfterChange = false;
		Pr_GameRules.Pr_TeamUp.Pr_TeamReadForNextPlayAfterChange = false;
		// Without scene parameters no popup is offered and play continues at once.
		if(!SceneLoader.HasParams())
		{
			InvokeEvent(En_EventsNames.TeamReadyForNextPlayAfterMotivationTalk, null, vrpSender);
		}
		else if(vrcSetFinished)
		{
			InvokeEvent(En_EventsNames.TeamMotivationTalkDialogWillShow, null, this);
			BreakPopupManager.ShowBreakPopup();	
		}
		else
		{
			// Inside a set the popup appears only at an unused break point.
			if(CheckIfRequireShowBreakPopup())
			{
				InvokeEvent(En_EventsNames.TeamMotivationTalkDialogWillShow, null, this);
				BreakPopupManager.ShowBreakPopup();			
			}	
			else
			{
				InvokeEvent(En_EventsNames.TeamReadyForNextPlayAfterMotivationTalk, null, vrpSender);
			}		
		}
	}
	private void PrepareAvailableBreakOnPointsForSet()
	{
		int vrlSetLenght = Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_MaxPointsInSet;
		bool vrlIsTieBreak = Pr_GameRules.Pr_PointsRules.IsTieBreak();
		Pr_MotivationTalkInfo.PrepareAvailableBreakOnPoints(vrlSetLenght, vrlIsTieBreak);
	}
	private void MovePlayersToBullpen()
	{
		// Each player gets its own bullpen spot and an arrival handler; the handler unsubscribes
		// itself on arrival, so handlers do not pile up across talks.
		vrcPlayersTeamUpGotToTargetPoint = 0;
		vrcPlayersTeamDownGotToTargetPoint = 0;
		var vrlListTeamUp = BullpenHelper.GetRandomPlayersPositionOnBullpen(true, Pr_GameRules.Pr_TeamUp.Pr_CurrentlyPlayingPlayers.Length);
		var vrlListTeamDown = BullpenHelper.GetRandomPlayersPositionOnBullpen(false, Pr_GameRules.Pr_TeamUp.Pr_CurrentlyPlayingPlayers.Length);
		for (int i = 0; i < vrlListTeamUp.Count; i++)
        {
            PlayerScript vrlPS = Pr_GameRules.Pr_TeamUp.Pr_CurrentlyPlayingPlayers[i];
			Vector3 vrlPosition = vrlListTeamUp[i];
			vrlPS.Pr_Movement.Ev_OnPlayerGotToPosition += OnPlayerFromTeamUpGotToPosition;
			vrlPS.Pr_Movement.MovePlayerToPosition(vrlPosition, En_PlayerMovementType.NORMAL, false, false);
        }
		for (int i = 0; i < vrlListTeamDown.Count; i++)
        {
            PlayerScript vrlPS = Pr_GameRules.Pr_TeamDown.Pr_CurrentlyPlayingPlayers[i];
			Vector3 vrlPosition = vrlListTeamDown[i];
			vrlPS.Pr_Movement.Ev_OnPlayerGotToPosition += OnPlayerFromTeamDownGotToPosition;
			vrlPS.Pr_Movement.MovePlayerToPosition(vrlPosition, En_PlayerMovementType.NORMAL, false, false);
        }
	}
	private void OnPlayerFromTeamDownGotToPosition(PlayerScript vrpPlayer, Vector3 vrpPosition, bool vrpCanceled)
	{
		vrpPlayer.Pr_Movement.Ev_OnPlayerGotToPosition -= OnPlayerFromTeamDownGotToPosition;
		vrcPlayersTeamDownGotToTargetPoint ++;
		// Whichever handler sees the final arrival starts the talk. The duration 2 +
		// Random.Range(0.2, 1) lies between 2.2 and 3.0 seconds and drives both the star animation
		// and the delayed return.
		if(vrcPlayersTeamDownGotToTargetPoint == Pr_GameRules.Pr_TeamDown.Pr_CurrentlyPlayingPlayers.Length && vrcPlayersTeamUpGotToTargetPoint == Pr_GameRules.Pr_TeamUp.Pr_CurrentlyPlayingPlayers.Length)
		{
			vrcPlayersTeamDownGotToTargetPoint = 0;
			float vrlMotivationTalkDuration = 2f + Random.Range(0.2f, 1f);
			StartMotivationTalk(vrlMotivationTalkDuration);
			StartCoroutine(MovePlayersToStadiumDelay(vrlMotivationTalkDuration));
		}
	}
	private void StartMotivationTalk(float vrpMotivationTalkDuration)
	{
		vrcTalkStartedAfterSetFinished = vrcSetFinished;
		AnimateStars(vrpMotivationTalkDuration);
	}
	private void MotivatePlayers(List<PlayerScript> vrpPlayers, List<PlayerMotivationTalkInfo> vrpStarsDisplayPerPlayersIndex)
	{
		//from given statistics select how many random player we should refresh
		int vrlBoostPlayersQuantity = Random.Range(1, 4);//1-3
		// Players are sorted by star count, most first, and the boost lengths are also sorted
		// descending, so the most-starred player gets the longest boost. For example, star counts
		// 4, 2, 1 with lengths [9, 5] boost the first two players by 9 and 5.
		vrpStarsDisplayPerPlayersIndex = vrpStarsDisplayPerPlayersIndex.OrderByDescending(x=>x.Pr_DisplayStar).ToList();
		int[] vrlBoostLengths = this.GetBoostLengthOnPlayers(vrlBoostPlayersQuantity);
		for (int i = 0; i < vrlBoostPlayersQuantity; i++)
        {
            PlayerMotivationTalkInfo vrlStarsDisplayPerPlayersIndex = vrpStarsDisplayPerPlayersIndex[i];
            // Pr_PlayerIndex is a position in the list used by the animation, so vrpPlayers must
            // be that same list.
            PlayerScript vrlPlayer = vrpPlayers[vrlStarsDisplayPerPlayersIndex.Pr_PlayerIndex];
            vrlPlayer.Pr_Strength.SetBoostLength(vrlBoostLengths[i]);
            vrlPlayer.Pr_Strength.Pr_IsMotivated = true;
            // Boosts from a talk after a finished set are marked to survive the set change.
            vrlPlayer.Pr_Strength.Pr_DontResetAfterSetChanged = vrcTalkStartedAfterSetFinished;
        }
	}
	private int[] GetBoostLengthOnPlayers(int vrpBoostPlayers)
	{
		int vrlMin = 0;
		int vrlMax = 0;
		// The boost range grows with set length; for any other length min and max stay 0, so every
		// boost is 0.
		switch(Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_MaxPointsInSet)
		{
			case 12:
				vrlMin = 2;
				vrlMax = 6;
			break;
			case 18:
				vrlMin = 3;
				vrlMax = 8;
			break;
			case 25:
				vrlMin = 4;
				vrlMax = 10;
			break;
		}
		var vrlRandomList = new int[vrpBoostPlayers];
		for(var i = 0; i < vrlRandomList.Length; i++)
		{
			// The +1 makes the maximum inclusive; in a 25-point set each value is 4 to 10.
			vrlRandomList[i] = Random.Range(vrlMin, vrlMax+1);
		}
		vrlRandomList = vrlRandomList.OrderByDescending(c=>c).ToArray();
		return vrlRandomList;
	}
	private void AnimateStars(float vrpMotivationTalkDuration)
	{
		// If team up is flagged as bot AI, the stars go to team down's players; otherwise they go
		// to team up's.
		bool vrlIsBullpenInTeamUp = Pr_GameRules.Pr_TeamUp.IsBotAI;
		List<PlayerScript> vrlBullpenPlayers = new List<PlayerScript>(vrlIsBullpenInTeamUp ? Pr_GameRules.Pr_TeamDown.Pr_CurrentlyPlayingPlayers : Pr_GameRules.Pr_TeamUp.Pr_CurrentlyPlayingPlayers);
		StartCoroutine(InternalAnimateStars(vrlBullpenPlayers, vrpMotivationTalkDuration));
	}
	private IEnumerator InternalAnimateStars(List<PlayerScript> vrpPlayers, float vrpMotivationTalkDuration)
	{
		List<PlayerMotivationTalkInfo> vrlStarsDisplayPerPlayersIndex = new List<PlayerMotivationTalkInfo>();
		float vrlStartTime = Time.time;
		while(true)
		{
			float vrlCurrTime = Time.time;
			// The first check after the duration has passed boosts the players once and ends the
			// loop.
			if(vrlCurrTime -vrlStartTime > vrpMotivationTalkDuration)
			{
				MotivatePlayers(vrpPlayers, vrlStarsDisplayPerPlayersIndex);
				break;
			}
			else
			{
				// Each tick picks a random player and counts repeats, so the star totals rank
				// players by how often they were picked.
				int vrlPlayerPos = Random.Range(0, vrpPlayers.Count);
				var vrlPlayer = vrpPlayers[vrlPlayerPos];
				var vrlStarPerPlayerInfo =vrlStarsDisplayPerPlayersIndex.Find(x=>x.Pr_PlayerIndex == vrlPlayerPos);
                    if (vrlStarPerPlayerInfo == null)
                    {
                        vrlStarPerPlayerInfo = new PlayerMotivationTalkInfo();
                        vrlStarPerPlayerInfo.Pr_PlayerIndex = vrlPlayerPos;
                        vrlStarPerPlayerInfo.Pr_DisplayStar = 1;
                        vrlStarsDisplayPerPlayersIndex.Add(vrlStarPerPlayerInfo);
                    }
                    else
                    {
                        vrlStarPerPlayerInfo.Pr_DisplayStar += 1;
                    }
					vrlPlayer.Pr_MotivationAnim.StartAnimate();
                    vrlPlayer.TextUi.BlinkText(PlayerTextUI.ColorTextMotivated);
            }
			// Ticks come every 0.2 to 0.4 seconds, so a 2.5-second talk gives about six to twelve
			// stars.
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 0.4f));
		}
		yield break;
	}

	private void OnPlayerFromTeamUpGotToPosition(PlayerScript vrpPlayer, Vector3 vrpPosition, bool vrpCanceled)
	{
		vrpPlayer.Pr_Movement.Ev_OnPlayerGotToPosition -= OnPlayerFromTeamUpGotToPosition;
		vrcPlayersTeamUpGotToTargetPoint ++;
		if(vrcPlayersTeamUpGotToTargetPoint == Pr_GameRules.Pr_TeamUp.Pr_CurrentlyPlayingPlayers.Length && vrcPlayersTeamDownGotToTargetPoint == Pr_GameRules.Pr_TeamDown.Pr_CurrentlyPlayingPlayers.Length)
		{
			vrcPlayersTeamUpGotToTargetPoint = 0;
			float vrlMotivationTalkDuration = 2f + Random.Range(0.2f, 1f);
			StartMotivationTalk(vrlMotivationTalkDuration);
			StartCoroutine(MovePlayersToStadiumDelay(vrlMotivationTalkDuration));
		}
	}
	private IEnumerator MovePlayersToStadiumDelay(float vrpDelay)
	{
		yield return new WaitForSeconds(vrpDelay);
		MovePlayersToStadium();
	}
	private void MovePlayersToStadium()
	{
		// The finish handler is called directly here, then the camera goes back to following the
		// ball.
		OnTeamMotivationTalkFinished();
		Pr_CameraOperatorScript.Pr_CameraState = En_CameraState.FOLLOW_BALL;
	}
	private bool CheckIfRequireShowBreakPopup ()
	{
		// The leading score decides. In a 25-point set that is not a tie-break, the break points
		// are 8 and 16, so 8:5 triggers the popup but 9:5 does not, because only an exact key
		// match counts.
		int vrlMaxPoint = Mathf.Max(Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_PointsTeamUp, Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_PointsTeamDown);
		bool vrlResult = false;
		// The dictionary is XmlIgnore, so after loading a save it is null and is rebuilt here from
		// the saved list.
		if(Pr_MotivationTalkInfo.Pr_AvailableBreakOnPointsDictionary == null)
		{
			Pr_MotivationTalkInfo.CreateDictionary();
		}
		if(Pr_MotivationTalkInfo.Pr_AvailableBreakOnPointsDictionary.ContainsKey(vrlMaxPoint))
		{
			MotivationTalkPointInfo vrlInfo = Pr_MotivationTalkInfo.Pr_AvailableBreakOnPointsDictionary[vrlMaxPoint];
			if(!vrlInfo.Pr_MotivationTalkPopupShowed)
			{
				vrlResult = true;
			}
		}
		return vrlResult;
	}
	public	void OnBreakPopupActionMade()
	{
		// Marks the break point for the current leading score as shown, so
		// CheckIfRequireShowBreakPopup skips it for the rest of the set; if the score has changed,
		// nothing is marked.
		int vrlMaxPoint = Mathf.Max(Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_PointsTeamUp, Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_PointsTeamDown);
		if(Pr_MotivationTalkInfo.Pr_AvailableBreakOnPointsDictionary != null && Pr_MotivationTalkInfo.Pr_AvailableBreakOnPointsDictionary.ContainsKey(vrlMaxPoint))
		{
			MotivationTalkPointInfo vrlInfo = Pr_MotivationTalkInfo.Pr_AvailableBreakOnPointsDictionary[vrlMaxPoint];//already viewed
			vrlInfo.Pr_MotivationTalkPopupShowed = true;
		}
	}

	private void ReportUsedMotivationTalk()
	{
		GAHelper.ReportEvent(GAHelper.CategoryGameStats, GAHelper.ActionUsedHelp, GAHelper.LabelMotivationTalk, 0L);
	}
}

/// <summary>
/// Saved break-point state: the list is serialized, and the dictionary is a lookup built from it.
/// </summary>
[XmlRoot("GameRulesMotivationTalkInfo")]
public class GameRulesMotivationTalkInfo
{
	[XmlArray("MotivationTalks")]
	[XmlArrayItem("MotivationTalkPointInfo", typeof(MotivationTalkPointInfo))]
    public List<MotivationTalkPointInfo> Pr_AvailableBreakOnPoints {get;set;}
	[XmlIgnore]
    public Dictionary<int, MotivationTalkPointInfo> Pr_AvailableBreakOnPointsDictionary;

	public GameRulesMotivationTalkInfo ()
	{
		Pr_AvailableBreakOnPoints = new List<MotivationTalkPointInfo>();
	}
	public void PrepareAvailableBreakOnPoints(int vrpSetLenght, bool vrpIsTieBreak)
	{
		Pr_AvailableBreakOnPoints = new List<MotivationTalkPointInfo>();
		// Break points sit at one third and two thirds of the set (12 gives 4 and 8, 18 gives 6
		// and 12, 25 gives 8 and 16). A tie-break keeps only the first, and any other length
		// leaves the list empty.
		switch(vrpSetLenght)
		{
			case 12:
				if(vrpIsTieBreak)
				{
					Pr_AvailableBreakOnPoints.Add(new MotivationTalkPointInfo(4, false));
				}
				else
				{
					Pr_AvailableBreakOnPoints.Add(new MotivationTalkPointInfo(4, false));
					Pr_AvailableBreakOnPoints.Add(new MotivationTalkPointInfo(8, false));
				}
			break;
			case 18:
				if(vrpIsTieBreak)
				{
					Pr_AvailableBreakOnPoints.Add(new MotivationTalkPointInfo(6, false));
				}
				else
				{
					Pr_AvailableBreakOnPoints.Add(new MotivationTalkPointInfo(6, false));
					Pr_AvailableBreakOnPoints.Add(new MotivationTalkPointInfo(12, false));
				}
			break;
			case 25:
				if(vrpIsTieBreak)
				{
					Pr_AvailableBreakOnPoints.Add(new MotivationTalkPointInfo(8, false));
				}
				else
				{
					Pr_AvailableBreakOnPoints.Add(new MotivationTalkPointInfo(8, false));
					Pr_AvailableBreakOnPoints.Add(new MotivationTalkPointInfo(16, false));
				}
			break;
		}
		// The dictionary holds the same MotivationTalkPointInfo objects as the list, so marking
		// one as shown also changes what gets saved.
		CreateDictionary();
	}
	public void CreateDictionary()
	{
		Pr_AvailableBreakOnPointsDictionary = new Dictionary<int, MotivationTalkPointInfo>();
		foreach(MotivationTalkPointInfo vrlTalk in Pr_AvailableBreakOnPoints)
		{
			// Dictionary.Add throws on a repeated point; the lists built above never repeat one.
			Pr_AvailableBreakOnPointsDictionary.Add(vrlTalk.Pr_Point, vrlTalk);
		}
	}
}
