/*
 * Coordinates player substitutions for both teams between rallies. Three TeamsReadyFlag barriers
 * put the work in order. First, both teams must be ready and both celebrations done before
 * incorrect changes are removed. Next, both must pass the libero-in-front step before automatic
 * libero changes are prepared. Last, both must confirm before the changes are applied and a change
 * popup is shown. Human teams can be held at a dialog at each step, while bot teams and teams with
 * nothing to decide pass straight through.
 */
using UnityEngine;
using System.Xml.Serialization;

public class GameRulesPlayerChanges : EventsBase, I_GameRules
{
	/// <summary>
	/// Substitutions left per team, taken from the saved result so they persist with the save.
	/// </summary>
	public GameRulesPlayerChangesInfo Pr_ChangesInfo { get; set; }
	public GameRules Pr_GameRules { get; internal set; }
	public AutomaticChangeLiberoInFrontPopup DialogLiberoInFront;
	public AutomaticChangeLiberoInPopup DialogCanLiberoBeAdded;
	public AutomaticChangeLiberoOutPopup DialogLiberoOutPopup;
	public AutomaticChangeLiberoInCanceled DialogLiberoCanceled;

	private TeamsReadyFlag vrcTeamReadyForNextPlayBeforeChange;
	private TeamsReadyFlag vrcTeamReadyIncorrectChange;
	private TeamsReadyFlag vrcTeamReadyConfirmChanges;
	/// <summary>
	/// Each team's answer to its automatic change; read only once both teams have confirmed.
	/// </summary>
	private bool vrcConfirmChangesTeamUp;
	private bool vrcConfirmChangesTeamDown;

	void Awake()
	{
	}
	public void OnInit(GameRules vrpGameRules)
	{
		Pr_GameRules = vrpGameRules;
		// Subscriptions happen in OnInit, so no handler runs before Pr_GameRules is set.
		Pr_EventsManager.Ev_TeamScoredSet += OnTeamScoredSet;
		Pr_EventsManager.Ev_TeamReadyForNextPlayBeforeChange += OnTeamReadyForNextPlayBeforeChange;
		Pr_EventsManager.Ev_GameIsResumed += OnEventGameIsResumed;
		Pr_ChangesInfo = Pr_GameRules.Pr_SavedGame.Pr_Result.Pr_ChangesInfo;

		vrcTeamReadyForNextPlayBeforeChange = new TeamsReadyFlag();
		vrcTeamReadyIncorrectChange = new TeamsReadyFlag();
		vrcTeamReadyConfirmChanges = new TeamsReadyFlag();
	}
    private void OnTeamScoredSet(GameRulesPoints vrpPoints)
    {
		// A new set restores the full allowance and clears half-finished barriers and the dialogs'
		// per-set remember and don't-show choices.
		Pr_ChangesInfo.ResetChangesLeft();
		vrcTeamReadyIncorrectChange.Reset();
		vrcTeamReadyConfirmChanges.Reset();
		vrcConfirmChangesTeamDown = false;
		vrcConfirmChangesTeamUp = false;
		DialogCanLiberoBeAdded.Pr_RememberDecisionInThisSet = false;
		DialogLiberoInFront.Pr_DontShowInThisSet = false;
		DialogLiberoOutPopup.Pr_DontShowInThisSet = false;
    }
	public void OnEventGameIsResumed()
	{
		// Applies only while team down serves with pending changes. If its serve is not in
		// progress the changes run at once; otherwise the controller waits for the
		// serving-positions event.
		if(Pr_GameRules.Pr_GameState == En_GameState.Serving_TeamDown && Pr_GameRules.Pr_TeamDown.Pr_Change.Pr_ChangeInfo.Pr_PlayersToChanges.Count > 0 && Pr_GameRules.Pr_TeamDown.GamePlayController.Serve != null)
		{
			TeamGamePlayServe vrlTeam = Pr_GameRules.Pr_TeamDown.GamePlayController.Serve;
			bool vrlIsRunning = vrlTeam.IsWorkingAndInProgress();
			if(!vrlIsRunning)
			{
				DoChangeFromServePosition();
			}
			else
			{
				Pr_EventsManager.Ev_GameServingOnPositions += OnGameServingOnPositions;
			}
		}
	}
	private void OnGameServingOnPositions(TeamScript vrpTeam, TeamServePositions vrpSender)
	{
		// Waits until both teams stand on serving positions, then unsubscribes so it runs once;
		// changes are made only if still pending and the serve has stopped.
		if(Pr_GameRules.Pr_TeamDown.Pr_ServePositions.Pr_IsTeamOnServingPositions && Pr_GameRules.Pr_TeamUp.Pr_ServePositions.Pr_IsTeamOnServingPositions)//team is on serving positions
		{
			Pr_EventsManager.Ev_GameServingOnPositions -= OnGameServingOnPositions;
			if(Pr_GameRules.Pr_TeamDown.Pr_Change.Pr_ChangeInfo.Pr_PlayersToChanges.Count > 0 && !Pr_GameRules.Pr_TeamDown.GamePlayController.Serve.IsWorkingAndInProgress())
			{
				DoChangeFromServePosition();
			}
		}
	}
	private void OnPlayerTeamIncorrectChangeLiberoInFront(TeamScript vrpTeam)
	{
		// ShowPopup returning false means no dialog was shown, so the team moves on at once;
		// otherwise this step stays open until OnPrepareAutomaticChangesConfirm is called for that
		// team.
		if(!DialogLiberoInFront.ShowPopup(vrpTeam))
		{
			OnPrepareAutomaticChangesConfirm(vrpTeam);
		}
	}
	private void OnTeamReadyForNextPlayBeforeChange(TeamScript vrpSender)
	{
		if(vrpSender.IsTeamUp)
		{
			vrcTeamReadyForNextPlayBeforeChange.Pr_TeamUpIsReady = true;
		}
		else
		{
			vrcTeamReadyForNextPlayBeforeChange.Pr_TeamDownIsReady = true;
		}
		// Changes start only when both ready flags and both celebration flags are set, so the team
		// that arrives second triggers them.
		if(Pr_GameRules.Pr_TeamDown.Pr_Celebration.Pr_Info.Pr_PlayersReady  && Pr_GameRules.Pr_TeamUp.Pr_Celebration.Pr_Info.Pr_PlayersReady && vrcTeamReadyForNextPlayBeforeChange.AreTeamsReady())
		{
			DoChanges();
		}
	}
	private void DoChanges()
	{
		// Flags are cleared first, so a repeated ready event cannot run the changes twice.
		vrcTeamReadyForNextPlayBeforeChange.Reset();
		Pr_GameRules.Pr_TeamDown.Pr_Celebration.Pr_Info.Pr_PlayersReady = false;
		Pr_GameRules.Pr_TeamUp.Pr_Celebration.Pr_Info.Pr_PlayersReady = false;
		Pr_GameRules.Pr_Ball.ResetBallPosition();
		TeamChangeController vrlTeamChangeControllerUp = Pr_GameRules.Pr_TeamUp.Pr_Change;
		TeamChangeController vrlTeamChangeControllerDown = Pr_GameRules.Pr_TeamDown.Pr_Change;

		vrcTeamReadyIncorrectChange.Reset();
		// Team down is handled before team up. A human team whose controller removed changes sees
		// the libero-in-front dialog; any other team is marked ready at once.
		bool vrlAreRemovedDown = vrlTeamChangeControllerDown.RemoveIncorrectChanges();
		if(!Pr_GameRules.Pr_TeamDown.IsBotAI && vrlAreRemovedDown == true)
		{
			OnPlayerTeamIncorrectChangeLiberoInFront(Pr_GameRules.Pr_TeamDown);
		}
		else
		{
			OnPrepareAutomaticChangesConfirm(Pr_GameRules.Pr_TeamDown);
		}
		bool vrlAreRemovedUp = vrlTeamChangeControllerUp.RemoveIncorrectChanges();
		if(!Pr_GameRules.Pr_TeamUp.IsBotAI && vrlAreRemovedUp == true)
		{
			OnPlayerTeamIncorrectChangeLiberoInFront(Pr_GameRules.Pr_TeamUp);
		}
		else
		{
			OnPrepareAutomaticChangesConfirm(Pr_GameRules.Pr_TeamUp);
		}
	}
	private void DoChangeFromServePosition()
	{
		// The pending serve is reset and its aim arrows removed before the changes are made.
		Pr_GameRules.Pr_TeamDown.GamePlayController.Serve.Reset();
		foreach(PlayerScript vrlPlayer in Pr_GameRules.Pr_TeamDown.Pr_CurrentlyPlayingPlayers)
		{
			vrlPlayer.Pr_ArrowDrawer.DestroyArrow();
		}
		DoChanges();
		
	}
	public void OnPrepareAutomaticChangesConfirm(TeamScript vrpTeam)
	{
		if(vrpTeam.IsTeamUp)
		{
			vrcTeamReadyIncorrectChange.Pr_TeamUpIsReady = true;
		}
		else
		{
			vrcTeamReadyIncorrectChange.Pr_TeamDownIsReady = true;
		}
		PrepareAutomaticChanges ();
	}
	private void PrepareAutomaticChanges ()
	{
		// Proceeds only on the call that completes the barrier, after which the barrier is reset
		// for the next round.
		if(!vrcTeamReadyIncorrectChange.AreTeamsReady())
			return;
		vrcTeamReadyIncorrectChange.Reset();
		
		TeamChangeController vrlTeamChangeControllerUp = Pr_GameRules.Pr_TeamUp.Pr_Change;
		TeamChangeController vrlTeamChangeControllerDown = Pr_GameRules.Pr_TeamDown.Pr_Change;
		TeamChangePlayerInfoNew vrlChangeTeamUp = vrlTeamChangeControllerUp.CheckAndPrepareAutomaticChange();
		TeamChangePlayerInfoNew vrlChangeTeamDown = vrlTeamChangeControllerDown.CheckAndPrepareAutomaticChange();

		// The confirmation barrier and both answers are cleared, so a previous round's decision is
		// not reused.
		vrcTeamReadyConfirmChanges.Reset();
		vrcConfirmChangesTeamDown = false;
		vrcConfirmChangesTeamUp = false;
		// Bots and teams without an automatic change commit with true; only a human team with a
		// change gets a dialog.
		if(vrlChangeTeamDown != null)
		{
			if(Pr_GameRules.Pr_TeamDown.IsBotAI)
			{
				OnCommitChanges(Pr_GameRules.Pr_TeamDown, true);
			}
			else
			{
				ShowDialogAutomaticChange(vrlChangeTeamDown, Pr_GameRules.Pr_TeamDown);
			}
			

		}
		else
		{
			OnCommitChanges(Pr_GameRules.Pr_TeamDown, true);
		}
		if(vrlChangeTeamUp != null)
		{
			if(Pr_GameRules.Pr_TeamUp.IsBotAI)
			{
				OnCommitChanges(Pr_GameRules.Pr_TeamUp, true);
			}
			else
			{
				ShowDialogAutomaticChange(vrlChangeTeamUp, Pr_GameRules.Pr_TeamUp);
			}
		}
		else
		{
			OnCommitChanges(Pr_GameRules.Pr_TeamUp, true);
		}
	}
	private void ShowDialogAutomaticChange(TeamChangePlayerInfoNew vrpChangeInfo, TeamScript vrpTeam)
	{
		// For a libero coming in, a change that can't be made shows the canceled notice; otherwise
		// the player is asked, and if that dialog is not shown its remembered Pr_LastDecision is
		// the answer. For a libero going out, the out popup is shown.
		if(vrpChangeInfo.Pr_AutomaticLiberoToField)//libero in
		{
			if(vrpChangeInfo.Pr_ChangeCantBeMade)
			{
				if(!DialogLiberoCanceled.ShowPopup(vrpTeam, vrpChangeInfo))
				{
					OnCommitChanges(vrpTeam, true);
				}
			}
			else
			{
				if(!DialogCanLiberoBeAdded.ShowPopup(vrpTeam, vrpChangeInfo))
				{
					OnCommitChanges(vrpTeam, DialogCanLiberoBeAdded.Pr_LastDecision);
				}
			}
		}
		else//libero out
		{
			if(!DialogLiberoOutPopup.ShowPopup(vrpTeam))
			{
				OnCommitChanges(vrpTeam, true);
			}
		}
		
	}
	public void OnCommitChanges(TeamScript vrpTeam, bool vrpAcceptChanges)
	{
		// Stores the answer and marks the team as confirmed; the call that completes the barrier
		// applies the changes.
		if(vrpTeam.IsTeamUp)
		{
			vrcConfirmChangesTeamUp = vrpAcceptChanges;
			vrcTeamReadyConfirmChanges.Pr_TeamUpIsReady = true;
		}
		else
		{
			vrcConfirmChangesTeamDown = vrpAcceptChanges;
			vrcTeamReadyConfirmChanges.Pr_TeamDownIsReady = true;
		}
		CommitChanges();
	}
	private void CommitChanges ()
	{
		if(!vrcTeamReadyConfirmChanges.AreTeamsReady())
			return;
		vrcTeamReadyConfirmChanges.Reset();
		
		TeamChangeController vrlTeamChangeControllerUp = Pr_GameRules.Pr_TeamUp.Pr_Change;
		TeamChangeController vrlTeamChangeControllerDown = Pr_GameRules.Pr_TeamDown.Pr_Change;

		// An automatic change is queued only if it was accepted, exists and can be made.
		if(vrcConfirmChangesTeamDown && vrlTeamChangeControllerDown.Pr_ChangeInfo.Pr_AutomaticChange != null && !vrlTeamChangeControllerDown.Pr_ChangeInfo.Pr_AutomaticChange.Pr_ChangeCantBeMade)
		{
			vrlTeamChangeControllerDown.Pr_ChangeInfo.Pr_PlayersToChanges.Add(vrlTeamChangeControllerDown.Pr_ChangeInfo.Pr_AutomaticChange);
		}
		if(vrcConfirmChangesTeamUp && vrlTeamChangeControllerUp.Pr_ChangeInfo.Pr_AutomaticChange != null && !vrlTeamChangeControllerUp.Pr_ChangeInfo.Pr_AutomaticChange.Pr_ChangeCantBeMade)
		{
			vrlTeamChangeControllerUp.Pr_ChangeInfo.Pr_PlayersToChanges.Add(vrlTeamChangeControllerUp.Pr_ChangeInfo.Pr_AutomaticChange);
		}

		// Both teams' changes are applied before they are counted for the popup.
		vrlTeamChangeControllerUp.DoChanges();
		vrlTeamChangeControllerDown.DoChanges();

		//show popup
		int vrlChangesTeamUp = vrlTeamChangeControllerUp.GetChangesCount();
		int vrlChangesTeamDown = vrlTeamChangeControllerDown.GetChangesCount();
		int vrlQuantity = vrlChangesTeamUp + vrlChangesTeamDown;
		if(vrlQuantity > 0)
		{
			var vrlChangePopupManager = FindObjectOfType<ChangePopupManager>();
			// One change shows the names for that team. Several changes show the team's name when
			// only one team changed, or an empty name when both did; for example, up 2 and down 0
			// shows team up's name.
			if(vrlQuantity == 1)
			{
				string vrlPlayerIn = string.Empty;
				string vrlPlayerOut = string.Empty;
				string vrlTeamName = string.Empty;
				if(vrlChangesTeamUp > 0)
				{
					vrlTeamChangeControllerUp.GetPlayersNamesForSingleChange(out vrlPlayerOut, out vrlPlayerIn);
					vrlTeamName = vrlTeamChangeControllerUp.Pr_Team.Pr_TeamInfo.Pr_Team.GetTeamNameForCurrentLanguage();
				}
				else if(vrlChangesTeamDown > 0)
				{
					vrlTeamChangeControllerDown.GetPlayersNamesForSingleChange(out vrlPlayerOut, out vrlPlayerIn);
					vrlTeamName = vrlTeamChangeControllerDown.Pr_Team.Pr_TeamInfo.Pr_Team.GetTeamNameForCurrentLanguage();
				}
				vrlChangePopupManager.ShowSingleChange(vrlPlayerIn, vrlPlayerOut, vrlTeamName);
			}
			else if(vrlQuantity > 0)
			{
				if(vrlChangesTeamUp != 0 && vrlChangesTeamDown != 0)
				{
					vrlChangePopupManager.ShowMultipleChange(string.Empty);
				}
				else
				{
					string vrlTeamName = vrlChangesTeamDown > 0 ? vrlTeamChangeControllerDown.Pr_Team.Pr_TeamInfo.Pr_Team.GetTeamNameForCurrentLanguage() : vrlTeamChangeControllerUp.Pr_Team.Pr_TeamInfo.Pr_Team.GetTeamNameForCurrentLanguage();
					vrlChangePopupManager.ShowMultipleChange(vrlTeamName);
				}
			}
		}
	}
}

/// <summary>
/// XML-serialized counts of substitutions left per team. They start at
/// MatchConstants.AVAILABLE_CHANGES_PER_TEAM, are reset each set and can be set only from within
/// the assembly.
/// </summary>
[XmlRoot("GameRulesPlayerChangesInfo")]
public class GameRulesPlayerChangesInfo
{
	[XmlElement("TeamUpChangesLeft")]
    public int Pr_TeamUpChangesLeft {get;internal set;}
	[XmlElement("TeamDownChangesLeft")]
    public int Pr_TeamDownChangesLeft {get;internal set;}

	public GameRulesPlayerChangesInfo()
	{
		ResetChangesLeft();//set max times for each team as changes available
	}
	public void ResetChangesLeft()
	{
		Pr_TeamUpChangesLeft = MatchConstants.AVAILABLE_CHANGES_PER_TEAM;
		Pr_TeamDownChangesLeft = MatchConstants.AVAILABLE_CHANGES_PER_TEAM;
	}
}
