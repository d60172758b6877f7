/*
 * Tracks a temporary motivation boost for a player and shows it by making the player's name text
 * bold and changing its color. The state lives in the player's PlayerStrengthMotivation data. The
 * boost ends when the combined score of both teams reaches a stored threshold, which is checked on
 * each point event. It also ends when a set is scored, unless a one-time skip flag is set. Init
 * must run first, since every property reads through Pr_Player.
 */
using UnityEngine;

public class PlayerStrength : EventsBase, I_Player {

    /// <summary>
    /// Assigning true turns the stored boost length into an absolute points-sum threshold and
    /// styles the name. Assigning false zeroes the threshold and restores the normal style.
    /// </summary>
    public bool Pr_IsMotivated {
        get { return Pr_Player.Pr_PlayerInfo.Pr_StrengthMotivation.Pr_IsMotivated; }
        set {
            Pr_Player.Pr_PlayerInfo.Pr_StrengthMotivation.Pr_IsMotivated = value;
            if (value)
                OnSetMotivated();
            else
                OnResetMotivation(); 
        }
    }

    int Pr_PointsSumMotivatedIsCanceled {
        get { return Pr_Player.Pr_PlayerInfo.Pr_StrengthMotivation.Pr_PointsSumMotivatedIsCanceled; }
        set { Pr_Player.Pr_PlayerInfo.Pr_StrengthMotivation.Pr_PointsSumMotivatedIsCanceled = value; }
    }

    public bool Pr_DontResetAfterSetChanged {
        get { return Pr_Player.Pr_PlayerInfo.Pr_StrengthMotivation.Pr_DontResetAfterSetChanged; }
        set { Pr_Player.Pr_PlayerInfo.Pr_StrengthMotivation.Pr_DontResetAfterSetChanged = value; }
    }

    public PlayerScript Pr_Player {
        get; internal set;
    }

    public void Init(PlayerScript vrpPlayer) {
        this.Pr_Player = vrpPlayer;
        this.Pr_EventsManager.Ev_TeamScoredPointUpdated += OnEventTeamScoredPointUpdated;
        this.Pr_EventsManager.Ev_TeamScoredSet += OnEventTeamScoredSet;
        // Restores only the bold style for data that is already motivated; the stored threshold is
        // kept as it is rather than recomputed.
        if (this.Pr_IsMotivated) {
            OnSetMotivatedName();
        }
    }

    void OnEventTeamScoredPointUpdated(GameRulesPoints vrpPoints) {
        // E.g. with a threshold of 23, a score of 12:11 sums to 23, so motivation is cancelled on
        // this event.
        if (this.Pr_IsMotivated && GetCurrentPointsSum() >= this.Pr_PointsSumMotivatedIsCanceled) {
            this.Pr_IsMotivated = false;
        }
    }

    void OnEventTeamScoredSet(GameRulesPoints vrpPoints) {
        // The flag is consumed here: it skips exactly one set-end reset and then clears itself.
        if (this.Pr_DontResetAfterSetChanged) {
            this.Pr_DontResetAfterSetChanged = false;
            return;
        }
        this.Pr_IsMotivated = false;
    }

    GameRulesPoints GetPointRules() {
        return Pr_Player.Pr_TeamScript.Pr_GameRules.Pr_PointsRules;
    }

    int GetCurrentPointsSum() {
        return GetPointRules().Pr_PointsInfo.Pr_PointsTeamDown + GetPointRules().Pr_PointsInfo.Pr_PointsTeamUp;
    }

    /// <summary>
    /// Stores a length in points, which becomes an absolute threshold only when Pr_IsMotivated is
    /// later set to true, so this has to be called before that.
    /// </summary>
    public void SetBoostLength(int vrpBoostLength) {
        this.Pr_PointsSumMotivatedIsCanceled = vrpBoostLength;
    }

    /// <summary>
    /// Reaches zero or goes below zero once the boost is due to end.
    /// </summary>
    public int GetCurrentBoosthLength() {
        //Zwraca kwote do konca boosta
        return (this.Pr_PointsSumMotivatedIsCanceled - GetCurrentPointsSum());
    }



    void OnResetMotivation() {
        this.Pr_PointsSumMotivatedIsCanceled = 0;
        this.Pr_Player.TextUi.SetTextStyle(FontStyle.Normal);
        this.Pr_Player.TextUi.SetTextColor(PlayerTextUI.ColorTextNormal);
    }

    void OnSetMotivated() {
        // E.g. with a boost length of 5 and a score of 10:8, the threshold becomes 18 + 5 = 23.
        this.Pr_PointsSumMotivatedIsCanceled = GetCurrentPointsSum() + this.Pr_PointsSumMotivatedIsCanceled;
        OnSetMotivatedName();
    }

    void OnSetMotivatedName() {
        this.Pr_Player.TextUi.SetTextStyle(FontStyle.Bold);
        this.Pr_Player.TextUi.SetTextColor(PlayerTextUI.ColorTextMotivated);
    }
}
