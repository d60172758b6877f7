/*
 * Fills the pause-screen score table from the current saved match, with one column per set. Start
 * loads both team flags and draws every column, and the score events redraw the live set, plus the
 * finished set when a set ends. Played sets show their stored history score, the live set shows
 * the running points with an overlay, and later sets show a dash.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseTableController : EventsBase {

	public Image TeamFirstFlag;
	public Image TeamSecondFlag;
	public PauseTableSet[] HeaderSet;
	public PauseTableSet[] FirstTeamSet;
	public PauseTableSet[] SecondTeamSet;

	GameSaveManager vrcGameSaveManager;

	/// <summary>
	/// Looked up in the scene on first use and cached after that.
	/// </summary>
	GameSaveManager Pr_GameSave {
		get {
			if (this.vrcGameSaveManager == null) {
				this.vrcGameSaveManager = FindObjectOfType<GameSaveManager>();
			}
			return this.vrcGameSaveManager;
		}
	}

	GameSaveMatchData Pr_MatchData {
		get {
			return this.Pr_GameSave.Pr_CurrentGame.Pr_Result;
		}
	}

	GameSaveTeamInfo Pr_TeamFirst {
		get {
			return this.Pr_MatchData.GetTeamFirstInfo();
		}
	}
	GameSaveTeamInfo Pr_TeamSecond {
		get {
			return this.Pr_MatchData.GetTeamSecondInfo();
		}
	}

	#region Init

	void Awake() {
		this.Pr_EventsManager.Ev_TeamScoredPoint += OnTeamScoredPoint;
		this.Pr_EventsManager.Ev_TeamScoredPointUpdated += OnTeamScoredPointUpdated;
		this.Pr_EventsManager.Ev_TeamScoredSet += OnTeamScoredSet;
	}

	void Start() {
		this.InitFlag();
		this.InitTable();
 	}

	void InitFlag() {
		this.TeamFirstFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(this.Pr_TeamFirst.Pr_Team.Pr_FlagFileName));
		this.TeamSecondFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(this.Pr_TeamSecond.Pr_Team.Pr_FlagFileName));
	}

	void InitTable() {
		int vrlLength = this.HeaderSet.Length;
		for (int i = 0; i < vrlLength; i++) {
			this.ReloadDataOnSet(i);
		}
	}	

	#endregion

	#region Support Methods

	void ReloadDataOnCurrentSet() {
		int vrlCurrentSet = this.Pr_MatchData.Pr_RulesPoints.GetCurrentSet();
		this.ReloadDataOnSet(vrlCurrentSet);
	}

	void ReloadDataOnSet(int vrpSet) {
		int vrlCurrentSet = this.Pr_MatchData.Pr_RulesPoints.GetCurrentSet();
		// A set index past the last column has nothing to redraw.
		if (vrpSet >= this.HeaderSet.Length) {
			return;
		}

		// FirstTeamSet and SecondTeamSet are indexed with the same value, so both must be at least
		// as long as HeaderSet.
		PauseTableSet vrlHeader = this.HeaderSet[vrpSet];
		PauseTableSet vrlFirstTeam = this.FirstTeamSet[vrpSet];
		PauseTableSet vrlSecondTeam = this.SecondTeamSet[vrpSet];

		vrlHeader.SetCurrentSetOverlayVisible(vrpSet == vrlCurrentSet);
		vrlFirstTeam.SetCurrentSetOverlayVisible(vrpSet == vrlCurrentSet);
		vrlSecondTeam.SetCurrentSetOverlayVisible(vrpSet == vrlCurrentSet);

		
		int vrlPointsFirstTeam = -1;
		int vrlPointsSecondTeam = -1;
		if (vrpSet < vrlCurrentSet) {
			GameRulesSetHistoryEntryNew vrlEntry = this.Pr_MatchData.Pr_RulesPoints.Pr_SetsHistory[vrpSet];
			// History stores points by winner and loser, so each team's score is chosen by
			// comparing its id to the set winner.
			vrlPointsFirstTeam = vrlEntry.Pr_TeamIdWonSet == this.Pr_TeamFirst.Pr_TeamId ? vrlEntry.Pr_PointsTeamWon : vrlEntry.Pr_PointsTeamLose;
			vrlPointsSecondTeam = vrlEntry.Pr_TeamIdWonSet == this.Pr_TeamSecond.Pr_TeamId ? vrlEntry.Pr_PointsTeamWon : vrlEntry.Pr_PointsTeamLose;
		} else if (vrlCurrentSet == vrpSet) {
			// Live points are kept per court side, so Pr_FirstTeamIsUp maps them to the first and
			// second team.
			vrlPointsFirstTeam = !this.Pr_MatchData.Pr_FirstTeamIsUp ? this.Pr_MatchData.Pr_RulesPoints.Pr_PointsTeamDown : this.Pr_MatchData.Pr_RulesPoints.Pr_PointsTeamUp;
			vrlPointsSecondTeam = this.Pr_MatchData.Pr_FirstTeamIsUp ? this.Pr_MatchData.Pr_RulesPoints.Pr_PointsTeamDown : this.Pr_MatchData.Pr_RulesPoints.Pr_PointsTeamUp;
		}
		// A value of -1 marks a set that has not been played yet, and it is shown as a dash.
		vrlFirstTeam.SetValue(vrlPointsFirstTeam != -1 ? vrlPointsFirstTeam.ToString() : "-");
		vrlSecondTeam.SetValue(vrlPointsSecondTeam != -1 ? vrlPointsSecondTeam.ToString() : "-");
		
	}


	#endregion

	#region Event Handling

	void OnTeamScoredSet(GameRulesPoints vrpPoints) {
		// Reads the set the rules now report and redraws the column before it. For example, when
		// set 2 is reported, columns 2 and 1 refresh, so the closed set gets its history score and
		// loses its overlay.
		int vrlOldSet = vrpPoints.Pr_PointsInfo.GetCurrentSet();

		this.ReloadDataOnCurrentSet();
		this.ReloadDataOnSet(vrlOldSet - 1);
	}

	void OnTeamScoredPointUpdated(GameRulesPoints vrpPoints) {
		this.ReloadDataOnCurrentSet();
	}

	void OnTeamScoredPoint(int vrpCurrentPoints, GameRulesPoints vrpSender) {
		this.ReloadDataOnCurrentSet();
	}

	#endregion
	
}
