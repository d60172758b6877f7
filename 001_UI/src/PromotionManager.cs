/*
 * Base for stage views. It holds the tournament manager passed to Init and forwards match-reload
 * requests to Ev_MatchesReload subscribers; PlayoffsManager builds on it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Klasa realizujaca logike dla tabeli z lista meczow
/// </summary>
public class PromotionManager : MonoBehaviour
{
    #region Properties
    public delegate void OnEventMatchesReload(List<TournamentMatchDaySaved> vrpMatchesToReload);
    public event OnEventMatchesReload Ev_MatchesReload;
    public TournamentManager Pr_TournamentManager;
    #endregion Properties


    #region Methods
    public virtual void Init(TournamentManager vrpTournamentManager)
    {
        Pr_TournamentManager = vrpTournamentManager;
    }

    public virtual void ReloadTableData(List<TournamentMatchDaySaved> vrpMatchesToReload)
    {
        // With no subscribers, a reload request does nothing.
        if (Ev_MatchesReload != null)
        {
            Ev_MatchesReload(vrpMatchesToReload);
        }
    }
    #endregion Methods
}
