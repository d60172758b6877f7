/*
 * Keeps one player's per-set counts of attack, block and serve attempts and wins, plus opponent
 * errors, in the StatisticsDataNew held by the player's info. Init must be called with the owning
 * PlayerScript first, because every accessor reaches both the data and the current set number
 * through it. The Add methods write into the current set reported by the points rules and record
 * which kind of action happened last. The Set methods overwrite a given set, and the All methods
 * sum across every stored set. Block attempts are also rate-limited by game time.
 */
using UnityEngine;

public class PlayerStatistics : MonoBehaviour, I_Player {
    /// <summary>
    /// Logging stays off unless this is true and the build is a debug build (see Awake).
    /// </summary>
    private bool vrcShowDebug = false;
    /// <summary>
    /// Holds the Time.time of the last accepted block attempt; because it starts at 0, any block
    /// attempt in the first 2 seconds of play is dropped.
    /// </summary>
    private float vrcLastBlockAttemptTime = 0f;
    /// <summary>
    /// Minimum gap, in seconds of game time, between two counted block attempts.
    /// </summary>
    private float vrcBlockAttemptDelay = 2.0f;


    /// <summary>
    /// This is resolved through the player's team and game rules on every call, so it throws if
    /// Init has not yet set Pr_Player.
    /// </summary>
    public GameRulesPoints Pr_PointsRules {
        get {
            return Pr_Player.Pr_TeamScript.Pr_GameRules.Pr_PointsRules;
        }
    }

    PlayerScript Pr_Player {
        get;
        set;
    }

    public StatisticsDataNew Pr_Stats {
        get {
            return Pr_Player.Pr_PlayerInfo.Pr_StatisticsData;
        }
    }

    //
    // Pr_LastScoreActionWin -> Atak/Blok/Serwis
    // Pr_LastScoreActionAttempt -> Atak/Blok/Serwis
    // 

    public En_LastScoreStatsAction Pr_LastScoreActionWin {
        get;
        set;
    }

    /// <summary>
    /// Only the Add*Attempt methods change this, and Pr_LastScoreActionWin is changed only by
    /// Add*Win and AddOpponentError; none of the Set methods touch either one.
    /// </summary>
    public En_LastScoreStatsAction Pr_LastScoreActionAttempt {
        get;
        set;
    }

    void Awake() {
        // This ANDs with the debug-build flag, so a release build never logs even if the field
        // default is changed to true.
        this.vrcShowDebug = Debug.isDebugBuild && this.vrcShowDebug;

        this.Pr_LastScoreActionWin = En_LastScoreStatsAction.NONE;
        this.Pr_LastScoreActionAttempt = En_LastScoreStatsAction.NONE;
    }

    public void Init(PlayerScript vrpPlayer) {
        this.Pr_Player = vrpPlayer;
    }

    /// <summary>
    /// The result is used directly as an index into Pr_StatsInSet, so it must lie in 0..Count-1 or
    /// the list lookup throws.
    /// </summary>
    int GetCurrentSet() {
        return this.Pr_PointsRules.GetCurrentSetNumber();
    }

    #region Attempts
    /// <summary>
    /// Adds to the current set's attack attempts with no lower bound, unlike the win counters, and
    /// marks attack as the last attempted action.
    /// </summary>
    public void AddAttackAttempt(int vrpValue) {
        if (vrcShowDebug)
            Debug.Log("STATS - AddAttackAttempt " + vrpValue);

        int vrlCurrSet = GetCurrentSet();
        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrlCurrSet];
        vrlSetInfo.Pr_AttackAttempt += vrpValue;

        this.Pr_LastScoreActionAttempt = En_LastScoreStatsAction.ATTACK;
    }

    /// <summary>
    /// Overwrites rather than adds, takes the set index from the caller instead of the rules, and
    /// leaves Pr_LastScoreActionAttempt unchanged.
    /// </summary>
    public void SetAttackAttempt(int vrpValue, int vrpCurrSet) {
        if (vrcShowDebug)
            Debug.Log("STATS - SetAttackAttempt " + vrpValue);

        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrpCurrSet];
        vrlSetInfo.Pr_AttackAttempt = vrpValue;
    }

    public int GetAttackAttempt(int vrpSet) {
        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrpSet];
        return vrlSetInfo.Pr_AttackAttempt;
    }

    /// <summary>
    /// Sums every entry in Pr_StatsInSet, so each set in the list counts toward the total, whatever
    /// it holds.
    /// </summary>
    public int GetAttackAttemptAll() {
        int vrlSum = 0;
        for (int i = 0; i < this.Pr_Stats.Pr_StatsInSet.Count; i++) {
            vrlSum += this.Pr_Stats.Pr_StatsInSet[i].Pr_AttackAttempt;
        }

        return vrlSum;
    }


    public void SetWasPlaying(bool vrpWasPlaying) {
        int vrlCurrSet = GetCurrentSet();
        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrlCurrSet];
        vrlSetInfo.Pr_WasPlaying = vrpWasPlaying;
    }

    /// <summary>
    /// An attempt counts only if at least 2 s have passed since the last counted one, and rejected
    /// calls neither move the timer nor change the last action. E.g. calls at 10.0, 11.5 and 12.1
    /// count the first and the third, since 12.1 is measured against 10.0.
    /// </summary>
    public void AddBlockAttempt(int vrpValue) {
        //Kasowanie próby bloku, lub resetowanie timeru

        float vrlNewAddBlockAttemptTime = Time.time;
        if (vrlNewAddBlockAttemptTime - this.vrcLastBlockAttemptTime < this.vrcBlockAttemptDelay)
            return; //Zbyt szybkie wcisnięcia bloku, skasuj

        // The timer is updated only after an attempt is accepted, which is why rejected calls do
        // not extend the wait.
        this.vrcLastBlockAttemptTime = vrlNewAddBlockAttemptTime;

        if (vrcShowDebug)
            Debug.Log("STATS - AddBlockAttempt " + vrpValue);

        int vrlCurrSet = GetCurrentSet();
        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrlCurrSet];
        vrlSetInfo.Pr_BlockAttempt += vrpValue;

        this.Pr_LastScoreActionAttempt = En_LastScoreStatsAction.BLOCK;
    }
    public void SetBlockAttempt(int vrpValue, int vrpSet) {
        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrpSet];
        vrlSetInfo.Pr_BlockAttempt = vrpValue;
    }

    public int GetBlockAttempt(int vrpSet) {
        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrpSet];
        return vrlSetInfo.Pr_BlockAttempt;
    }

    public int GetBlockAttemptAll() {
        int vrlSum = 0;
        for (int i = 0; i < this.Pr_Stats.Pr_StatsInSet.Count; i++) {
            vrlSum += this.Pr_Stats.Pr_StatsInSet[i].Pr_BlockAttempt;
        }

        return vrlSum;
    }

    public void AddServeAttempt(int vrpValue) {
        if (vrcShowDebug)
            Debug.Log("STATS - AddServeAttempt " + vrpValue);

        int vrlCurrSet = GetCurrentSet();
        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrlCurrSet];
        vrlSetInfo.Pr_ServeAttempt += vrpValue;

        this.Pr_LastScoreActionAttempt = En_LastScoreStatsAction.SERVE;
    }
    public void SetServeAttempt(int vrpValue, int vrpSet) {
        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrpSet];
        vrlSetInfo.Pr_ServeAttempt = vrpValue;
    }

    public int GetServeAttempt(int vrpSet) {
        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrpSet];
        return vrlSetInfo.Pr_ServeAttempt;
    }

    public int GetServeAttemptAll() {
        int vrlSum = 0;
        for (int i = 0; i < this.Pr_Stats.Pr_StatsInSet.Count; i++) {
            vrlSum += this.Pr_Stats.Pr_StatsInSet[i].Pr_ServeAttempt;
        }

        return vrlSum;
    }
    #endregion

    #region WinGame
    /// <summary>
    /// vrpValue may be negative to take wins back, and the result is clamped at zero; e.g. a count
    /// of 1 plus -3 ends at 0, not -2.
    /// </summary>
    public void AddAttackWin(int vrpValue) {
        if (vrcShowDebug)
            Debug.Log("STATS - AddAttackWin " + vrpValue);

        int vrlCurrSet = GetCurrentSet();
        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrlCurrSet];

        vrlSetInfo.Pr_AttackWin = System.Math.Max(vrlSetInfo.Pr_AttackWin + vrpValue, 0); //Warunek, aby nie było liczb ujemnych (Może powodować to odjęcie w momencie przed końcem setu) ex. 10:4 => 9:4 => 8:4

        this.Pr_LastScoreActionWin = En_LastScoreStatsAction.ATTACK;
    }
    /// <summary>
    /// Unlike AddAttackWin, this stores the value as given without clamping, so a negative value is
    /// kept.
    /// </summary>
    public void SetAttackWin(int vrpValue, int vrpSet) {
        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrpSet];
        vrlSetInfo.Pr_AttackWin = vrpValue;
    }

    public int GetAttackWin(int vrpSet) {
        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrpSet];
        return vrlSetInfo.Pr_AttackWin;
    }


    public int GetAttackWinAll() {
        int vrlSum = 0;
        for (int i = 0; i < this.Pr_Stats.Pr_StatsInSet.Count; i++) {
            vrlSum += this.Pr_Stats.Pr_StatsInSet[i].Pr_AttackWin;
        }

        return vrlSum;
    }

    /// <summary>
    /// Uses the same zero clamp as AddAttackWin and marks block as the last winning action.
    /// </summary>
    public void AddBlockWin(int vrpValue) {
        if (vrcShowDebug)
            Debug.Log("STATS - AddBlockWin " + vrpValue);

        int vrlCurrSet = GetCurrentSet();
        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrlCurrSet];

        vrlSetInfo.Pr_BlockWin = System.Math.Max(vrlSetInfo.Pr_BlockWin + vrpValue, 0);

        this.Pr_LastScoreActionWin = En_LastScoreStatsAction.BLOCK;
    }
    public void SetBlockWin(int vrpValue, int vrpSet) {
        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrpSet];
        vrlSetInfo.Pr_BlockWin = vrpValue;
    }

    public int GetBlockWin(int vrpSet) {
        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrpSet];
        return vrlSetInfo.Pr_BlockWin;
    }


    public int GetBlockWinAll() {
        int vrlSum = 0;
        for (int i = 0; i < this.Pr_Stats.Pr_StatsInSet.Count; i++) {
            vrlSum += this.Pr_Stats.Pr_StatsInSet[i].Pr_BlockWin;
        }

        return vrlSum;
    }

    /// <summary>
    /// Uses the same zero clamp and marks serve as the last winning action.
    /// </summary>
    public void AddServeWin(int vrpValue) {
        if (vrcShowDebug)
            Debug.Log("STATS - AddServeWin " + vrpValue);

        int vrlCurrSet = GetCurrentSet();
        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrlCurrSet];

        vrlSetInfo.Pr_ServeWin = System.Math.Max(vrlSetInfo.Pr_ServeWin + vrpValue, 0);

        this.Pr_LastScoreActionWin = En_LastScoreStatsAction.SERVE;
    }
    public void SetServeWin(int vrpValue, int vrpSet) {
        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrpSet];
        vrlSetInfo.Pr_ServeWin = vrpValue;
    }

    public int GetServeWin(int vrpSet) {
        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrpSet];
        return vrlSetInfo.Pr_ServeWin;
    }

    public int GetServeWinAll() {
        int vrlSum = 0;
        for (int i = 0; i < this.Pr_Stats.Pr_StatsInSet.Count; i++) {
            vrlSum += this.Pr_Stats.Pr_StatsInSet[i].Pr_ServeWin;
        }

        return vrlSum;
    }

    /// <summary>
    /// Opponent errors are recorded as a winning action too, with the same zero clamp as the other
    /// win counters.
    /// </summary>
    public void AddOpponentError(int vrpValue) {
        if (vrcShowDebug)
            Debug.Log("STATS - AddOpponentError " + vrpValue);

        int vrlCurrSet = GetCurrentSet();
        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrlCurrSet];

        vrlSetInfo.Pr_OpponentError = System.Math.Max(vrlSetInfo.Pr_OpponentError + vrpValue, 0);

        this.Pr_LastScoreActionWin = En_LastScoreStatsAction.OPPONENT_ERROR;
    }

    public void SetOpponentError(int vrpValue, int vrpSet) {
        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrpSet];
        vrlSetInfo.Pr_OpponentError = vrpValue;
    }

    public int GetOpponentError(int vrpSet) {
        StatisticsSetDataNew vrlSetInfo = this.Pr_Stats.Pr_StatsInSet[vrpSet];
        return vrlSetInfo.Pr_OpponentError;
    }


    public int GetOpponentErrorAll() {
        int vrlSum = 0;
        for (int i = 0; i < this.Pr_Stats.Pr_StatsInSet.Count; i++) {
            vrlSum += this.Pr_Stats.Pr_StatsInSet[i].Pr_OpponentError;
        }

        return vrlSum;
    }
    #endregion

    /// <summary>
    /// Every field reports only the current set, and GetCurrentSet is evaluated separately for each
    /// of the seven values.
    /// </summary>
    public override string ToString() {
        return string.Format("[Stats: AttackAttempt={0}, BlockAttempt={1}, ServeAttempt={2}, AttackWin={3}, BlockWin={4}, ServeWin={5}, OpponentError={6}]",
            GetAttackAttempt(GetCurrentSet()),
            GetBlockAttempt(GetCurrentSet()),
            GetServeAttempt(GetCurrentSet()),
            GetAttackWin(GetCurrentSet()),
            GetBlockWin(GetCurrentSet()),
            GetServeWin(GetCurrentSet()),
            GetOpponentError(GetCurrentSet())
        );
    }
}
