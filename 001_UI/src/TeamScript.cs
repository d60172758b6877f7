/*
 * Root MonoBehaviour for one side of the court. Awake creates the six-slot active-player array and
 * finds GameRules. It then caches the required components and picks team info from the saved
 * result: the up team gets the bot info and the down team the player info. After that it sets up
 * every player as hidden and calls OnInit on each sub-component. Start asks the change controller
 * for the starting ids, activates those players and, if the match already started, restores their
 * saved positions. It then sets Pr_TeamInited and raises Ev_TeamInitFinished, so other scripts
 * should wait for either before reading Pr_CurrentlyPlayingPlayers.
 */
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(TeamServePositions))]
[RequireComponent(typeof(TeamCelebrationScript))]
[RequireComponent(typeof(TeamPositionController))]
[RequireComponent(typeof(TeamChangeController))]
[RequireComponent(typeof(TeamStrengthValues))]
public class TeamScript : EventsBase {
    //for up it's top, for down it's bottom
    //changes the bahavior of player
    public bool IsBotAI;


    public bool IsTeamUp;

    public BoxCollider GlobalZone;


    //scene only script
    public ZoneController Zone;

    //all players in game, must be equal in count for both teams
    public PlayerScript[] Players;

    public TeamGamePlayController GamePlayController;

    public TeamPlayBlockController BlockController;

    public TeamPositionController Pr_Positions { get; internal set; }

    public TeamStrengthValues Pr_TeamStrengthValues { get; internal set; }


    public bool Pr_TeamReadForNextPlayAfterChange { get; set; }

    //used to define that team has all neccesitated methods initiated and that 
    //other scripts using it can subscribe and start using it
    public bool Pr_TeamInited { get; internal set; }

    //defines players that are in game
    public PlayerScript[] Pr_CurrentlyPlayingPlayers { get; internal set; }

    public delegate void TeamInitFinished(TeamScript vrpTeam);

    /// <summary>
    /// Raised once, at the end of Start. A subscriber added later misses it and should check
    /// Pr_TeamInited instead.
    /// </summary>
    public event TeamInitFinished Ev_TeamInitFinished;

    private Vector3[] vrcStartPlayersPosition;

    public TeamServePositions Pr_ServePositions { get; internal set; }

    public TeamCelebrationScript Pr_Celebration { get; internal set; }

    public GameRules Pr_GameRules { get; internal set; }

    public TeamChangeController Pr_Change { get; internal set; }
    public TeamChallengeDecision ChallengeDecision;

    /// <summary>
    /// Throws while Pr_TeamInfo is still null.
    /// </summary>
    public int TeamID {
        get { return (int)Pr_TeamInfo.Pr_TeamId; }
    }

    public GameSaveTeamInfo Pr_TeamInfo { get; set; }

    /// <summary>
    /// InitTeamInfo must run before InitAllPlayers and InitTeamComponents, because both read
    /// Pr_TeamInfo. The strength values read it during their OnInit.
    /// </summary>
    private void Awake() {
        Pr_CurrentlyPlayingPlayers = new PlayerScript[6];

        Pr_GameRules = FindObjectOfType<GameRules>();

        GetComponents();
        InitTeamInfo();
        
        InitAllPlayers();
        InitTeamComponents();
    }

    /// <summary>
    /// An already assigned Pr_TeamInfo is kept. Saved info is loaded only when the field is null.
    /// </summary>
    public void InitTeamInfo() {
        if (Pr_TeamInfo == null) {
            if (IsTeamUp) {
                Pr_TeamInfo = Pr_GameRules.Pr_SavedGame.Pr_Result.GetTeamBotInfo();
            }
            else {
                Pr_TeamInfo = Pr_GameRules.Pr_SavedGame.Pr_Result.GetTeamPlayerInfo();
            }
        }
    }

    private void Start() {

        InitTeam();
    }

    private void GetComponents() {
        Pr_ServePositions = GetComponent<TeamServePositions>();
        Pr_Celebration = GetComponent<TeamCelebrationScript>();

        Pr_Positions = GetComponent<TeamPositionController>();

        Pr_Change = GetComponent<TeamChangeController>();
        Pr_TeamStrengthValues = GetComponent<TeamStrengthValues>();
    }

    private void InitTeamComponents() {
        Pr_TeamStrengthValues.OnInit(this);
        if (GamePlayController != null) {
            // The last argument is always the opposite team: Pr_TeamUp for the down team and
            // Pr_TeamDown for the up team.
            GamePlayController.Init(this, Pr_GameRules.Pr_RulesInfo,Pr_GameRules.Pr_RulesMatchDifficulty.GetValuesForCurrentDifficulty(),!IsTeamUp? Pr_GameRules.Pr_TeamUp : Pr_GameRules.Pr_TeamDown);
        }

        // Zone, BlockController and ChallengeDecision are optional scene references. The required
        // components below are always set up.
        if (Zone != null) {
            Zone.OnInit(this);
        }

        if (BlockController != null) {
            BlockController.OnInit(this);
        }

        if (ChallengeDecision != null) {
            ChallengeDecision.OnInit(this);
        }

        Pr_ServePositions.OnInit(this);
        Pr_Celebration.OnInit(this);

        Pr_Positions.OnInit(this);

        Pr_Change.OnInit(this);
    }

    /// <summary>
    /// Six positions in two rows of three, mirrored on z. The up team uses positive z and the down
    /// team negative z, with the front row at 2.5 to 3 and the back row at 6 to 6.5.
    /// </summary>
    private void InitStartPositions() {
        vrcStartPlayersPosition = new Vector3[3 * 2];

        if (IsTeamUp) {
            vrcStartPlayersPosition[0] = new Vector3(-2.5f, 0, 3);
            vrcStartPlayersPosition[1] = new Vector3(0, 0, 2.5f);
            vrcStartPlayersPosition[2] = new Vector3(2.5f, 0, 3);

            vrcStartPlayersPosition[3] = new Vector3(-2.5f, 0, 6);
            vrcStartPlayersPosition[4] = new Vector3(0, 0, 6.5f);
            vrcStartPlayersPosition[5] = new Vector3(2.5f, 0, 6);
        }
        else {
            vrcStartPlayersPosition[0] = new Vector3(-2.5f, 0, -3);
            vrcStartPlayersPosition[1] = new Vector3(0, 0, -2.5f);
            vrcStartPlayersPosition[2] = new Vector3(2.5f, 0, -3);

            vrcStartPlayersPosition[3] = new Vector3(-2.5f, 0, -6);
            vrcStartPlayersPosition[4] = new Vector3(0, 0, -6.5f);
            vrcStartPlayersPosition[5] = new Vector3(2.5f, 0, -6);
        }
    }

    /// <summary>
    /// Pairs Players[i] with Pr_TeamInfo.Pr_Players[i] by index, so the info list needs at least as
    /// many entries. Every player starts inactive, and Start reactivates the starters.
    /// </summary>
    private void InitAllPlayers() {
        //done because in scene you can see all components (if scale is 0 it is not visible)
        if (Players != null && Players.Length > 0) {
            var liIndexer = 0;
            var playersInfo = Pr_TeamInfo.Pr_Players;

            foreach (var lrcPlayer in Players) {
                var playerInfo = playersInfo[liIndexer];
                lrcPlayer.InitFromTeam(this, playerInfo);
                 lrcPlayer.SetGlobalZone(this.GlobalZone);
                  lrcPlayer.gameObject.SetActive(false);
                liIndexer++;
            }
        }
    }

    /// <summary>
    /// Before the match has started, players keep their scene positions. Once it has started, each
    /// active player moves to its saved position and its costume is refreshed.
    /// </summary>
    private void InitTeam() {
        var lrpCurrentPlayingPlayers = Pr_Change.GetPlayersIdStartingMatch(Pr_GameRules.Pr_SavedGame.Pr_Result.Pr_MatchStarted);
        SetCurrentlyPlayingPlayersViaId(lrpCurrentPlayingPlayers);

        for (int i = 0; i < Pr_CurrentlyPlayingPlayers.Length; i++) {
            PlayerScript lrcPlayer = Pr_CurrentlyPlayingPlayers[i];
            if (!Pr_GameRules.Pr_SavedGame.Pr_Result.Pr_MatchStarted) {
                continue;
            }

            lrcPlayer.transform.position = lrcPlayer.Pr_PlayerInfo.Pr_CurrentPosition;
            lrcPlayer.Pr_Costume.UpdateCostume(0f);
        }

        Pr_TeamInited = true;

        if (Ev_TeamInitFinished != null) {
            Ev_TeamInitFinished(this);
        }
    }

    /// <summary>
    /// Fills slots 0 to n-1 in id order, and slots past n keep their earlier entries. An id with no
    /// matching player gives null, and SetActive then throws. Every player whose id is not listed
    /// is then hidden.
    /// </summary>
    public void SetCurrentlyPlayingPlayersViaId(long[] vrpIds) {
        if (Pr_CurrentlyPlayingPlayers == null) {
            Pr_CurrentlyPlayingPlayers = new PlayerScript[6];
        }

        for (int i = 0; i < vrpIds.Length; i++) {
            Pr_CurrentlyPlayingPlayers[i] = GetPlayerById(vrpIds[i]);
            Pr_CurrentlyPlayingPlayers[i].gameObject.SetActive(true);
        }


        foreach (var player in Players) {
            if (!vrpIds.Contains(player.Pr_PlayerInfo.Pr_PlayerId)) {
                player.gameObject.SetActive(false);
            }
        }
    }

    public bool IsLibero(PlayerScript vrpPlayer) {
        return vrpPlayer.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition == En_PlayerPositionName.LIBERO;
    }

    /// <summary>
    /// Null slots are skipped without counting, so the result is the player's position among
    /// non-null slots. Example: [A, null, B] gives 1 for B. Returns -1 when the player is absent.
    /// </summary>
    public int FindIndexOfPlayer(PlayerScript vrpPlayer) {
        var indexer = 0;
        //FIND PLAYER INDEX
        foreach (var player in Pr_CurrentlyPlayingPlayers) {
            if (player == null) {
                continue;
            }

            if (player == vrpPlayer) {
                return indexer;
            }

            indexer++;
        }


        return -1;
    }

    /// <summary>
    /// Moves the point to the height of the bounds' center, so only x and z decide containment.
    /// </summary>
    public bool IsPositionInGlobalZone(Vector3 vrpPosition) {
        var lrpBounds = GlobalZone.bounds;
        vrpPosition.y = lrpBounds.center.y;
        return GlobalZone.bounds.Contains(vrpPosition);
    }

    /// <summary>
    /// Returns the first player with that id, or null if none matches.
    /// </summary>
    public PlayerScript GetPlayerById(long vrpPlayerId) {
        return Players.FirstOrDefault(x => x.Pr_PlayerInfo.Pr_PlayerId == vrpPlayerId);
    }
}
