/*
 * Renders one tournament bracket match cell: two team rows, each with a background, a flag, a name
 * and a score, refreshed in place as results come in. The Init overload taking a saved match shows
 * two known teams and their result. The overload taking a TournamentMatchDay shows a later match
 * whose teams are the winners or losers of earlier matches, and fills each side once its feeder
 * match is completed. Both overloads subscribe to the manager's Ev_MatchesReload. OnMatchesReload
 * picks the result path when Pr_MatchSaved is set and the feeder path otherwise. Refreshes run
 * GoTweenFlow timelines: elements fade to clear, a completion handler swaps the sprite or text,
 * and then they fade back in.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TournamentBracketMatch : MonoBehaviour
{
    public Image BackgroundFirstTeamImg;
    public Image BackgroundSecondTeamImg;
    public Image TeamFirstFlag;
    public Image TeamSecondFlag;
    public Text TeamFirstName;
    public Text TeamSecondName;
    public Text TeamFirstScore;
    public Text TeamSecondScore;
    /// <summary>
    /// Sprites used by the code below: WinBkg and LostBkg go on completed matches, and CurrentBkg
    /// goes on any side whose team is known but has not yet played the match.
    /// </summary>
    public Sprite WinBkg;
    public Sprite LostBkg;
    public Sprite CurrentBkg;
    public Sprite EmptyBkg;
    /// <summary>
    /// Name colours for winner and loser, the default for a known team, and the highlight for the
    /// player's own team; the two score colours further down are used only on completed matches.
    /// </summary>
    public Color WinTeamNameColor;
    public Color LostTeamNameColor;
    public Color DefaultTeamNameColor;
    public Color PlayerTeamNameColor;
    public Color ScoreWinTeamColor;
    public Color ScoreLostTeamColor;
    /// <summary>
    /// Kept from Init. It supplies the tournament manager (competition info, team list, saved and
    /// static match data) and raises Ev_MatchesReload.
    /// </summary>
    private TournamentBracketManager vrcManager;

    /// <summary>
    /// Set only by the saved-match Init. When it is non-null, OnMatchesReload treats this cell as a
    /// result cell, whatever Pr_Match holds.
    /// </summary>
    public TournamentMatchDaySaved Pr_MatchSaved { get; internal set; }
    /// <summary>
    /// The bracket slot shown before both teams are fixed. Each entry in its Pr_Teams names a
    /// feeder match and says whether that match's winner or loser advances.
    /// </summary>
    public TournamentMatchDay Pr_Match { get; internal set; }

    /// <summary>
    /// Saved-match mode: both team ids are read from the saved record, so the names and flags can
    /// be drawn at once.
    /// </summary>
    public void Init(TournamentBracketManager vrpManager, TournamentMatchDaySaved vrpMatchSaved)
    {
        vrcManager = vrpManager;
        Pr_MatchSaved = vrpMatchSaved;

        // A non-null Pr_Match means the other Init overload has already added the handler, so the
        // subscription is skipped here so that the handler is not added twice.
        if (Pr_Match == null)
        {
            vrcManager.Ev_MatchesReload += OnMatchesReload;
        }

        // Clearing Pr_Match leaves this cell bound to the saved record only.
        Pr_Match = null;

        InitMatchData();
    }

    /// <summary>
    /// Feeder mode. Pr_MatchSaved is not cleared here, so a saved record set by an earlier call
    /// would still make OnMatchesReload take the result path. The handler is added on every call to
    /// this overload.
    /// </summary>
    public void Init(TournamentBracketManager vrpManager, TournamentMatchDay vrpMatch)
    {
        vrcManager = vrpManager;
        Pr_Match = vrpMatch;
        vrcManager.Ev_MatchesReload += OnMatchesReload;
        // true draws the sides directly, without tweens, because this is the first draw.
        InitPartialMatchData(true);
    }

    /// <summary>
    /// Works out each side's team from its feeder match. A side stays null until that feeder's
    /// saved record is marked completed. Precondition: Pr_Teams holds an entry with Pr_TeamFirst
    /// true and one with it false, and both feeder ids resolve to saved matches; otherwise a null
    /// is dereferenced.
    /// </summary>
    private void InitPartialMatchData(bool vrpFromInit)
    {
        TournamentMatchTeam vlFirstTeam = Pr_Match.Pr_Teams.FirstOrDefault(vrlT => vrlT.Pr_TeamFirst);
        TournamentMatchTeam vlSecondTeam = Pr_Match.Pr_Teams.FirstOrDefault(vrlT => !vrlT.Pr_TeamFirst);
        TournamentMatchDaySaved vlFirstTeamMatch = vrcManager.Pr_TournamentManager.Pr_TorunamentSaved.GetMatchById(vlFirstTeam.Pr_MatchId);
        TournamentMatchDaySaved vlSecondTeamMatch = vrcManager.Pr_TournamentManager.Pr_TorunamentSaved.GetMatchById(vlSecondTeam.Pr_MatchId);

        long vlPlayerTeamId = vrcManager.Pr_TournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;

        TeamInfoScript vlTeamFirst = null;
        TeamInfoScript vlTeamSecond = null;

        if (vlFirstTeamMatch.Pr_MatchCompleted)
        {
            long vlTeamId = -1;

            // Picks the advancing team from the feeder. For example, if the feeder's first team
            // won and this side takes the winner, then !Pr_TeamFirstWon is false and
            // Pr_TeamFirstId is chosen. If this side takes the loser, the same result selects
            // Pr_TeamSecondId.
            if (vlFirstTeam.Pr_WinningTeam)
            {
                vlTeamId = !vlFirstTeamMatch.Pr_TeamFirstWon ? vlFirstTeamMatch.Pr_TeamSecondId : vlFirstTeamMatch.Pr_TeamFirstId;
            }
            else
            {
                vlTeamId = vlFirstTeamMatch.Pr_TeamFirstWon ? vlFirstTeamMatch.Pr_TeamSecondId : vlFirstTeamMatch.Pr_TeamFirstId;
            }

            vlTeamFirst = vrcManager.Pr_TournamentManager.Pr_Teams.GetTeamViaId(vlTeamId);
        }

        if (vlSecondTeamMatch.Pr_MatchCompleted)
        {
            long vlTeamId = -1;

            // Same winner/loser rule as the first side, applied to the second side's feeder match.
            if (vlSecondTeam.Pr_WinningTeam)
            {
                vlTeamId = !vlSecondTeamMatch.Pr_TeamFirstWon ? vlSecondTeamMatch.Pr_TeamSecondId : vlSecondTeamMatch.Pr_TeamFirstId;
            }
            else
            {
                vlTeamId = vlSecondTeamMatch.Pr_TeamFirstWon ? vlSecondTeamMatch.Pr_TeamSecondId : vlSecondTeamMatch.Pr_TeamFirstId;
            }

            vlTeamSecond = vrcManager.Pr_TournamentManager.Pr_Teams.GetTeamViaId(vlTeamId);
        }

        // When neither feeder has finished, nothing on the cell changes.
        if ((vlTeamFirst != null) || (vlTeamSecond != null))
        {
            // A first draw sets values directly. A later reload animates only the sides that
            // changed.
            if (vrpFromInit)
            {
                bool vlFirstAvailable = vlTeamFirst != null;
                bool vlSecondAvailable = vlTeamSecond != null;

                // An unresolved side gets Color.clear and an empty name, so its row shows no text.
                // A resolved side is highlighted when it is the player's team.
                Color vlFirstTeamColor = !vlFirstAvailable ? Color.clear : vlPlayerTeamId != vlTeamFirst.Pr_Id ? DefaultTeamNameColor : PlayerTeamNameColor;
                Color vlSecondTeamColor = !vlSecondAvailable ? Color.clear : vlPlayerTeamId != vlTeamSecond.Pr_Id ? DefaultTeamNameColor : PlayerTeamNameColor;
                string vlFirstTeamName = !vlFirstAvailable ? string.Empty : vlTeamFirst.GetTeamNameForCurrentLanguage();
                string vlSecondTeamName = !vlSecondAvailable ? string.Empty : vlTeamSecond.GetTeamNameForCurrentLanguage();
                Sprite vlFirstTeamFlag = !vlFirstAvailable ? null : UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vlTeamFirst.Pr_FlagFileName));
                Sprite vlSecondTeamFlag = !vlSecondAvailable ? null : UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vlTeamSecond.Pr_FlagFileName));

                TeamFirstName.text = vlFirstTeamName.ToUpper();
                TeamSecondName.text = vlSecondTeamName.ToUpper();
                TeamFirstName.color = vlFirstTeamColor;
                TeamSecondName.color = vlSecondTeamColor;

                // An unresolved side keeps its existing background and flag state. Its flag is not
                // touched, so it stays as the prefab left it.
                if (vlFirstAvailable)
                {
                    BackgroundFirstTeamImg.sprite = CurrentBkg;
                    TeamFirstFlag.enabled = true;
                    TeamFirstFlag.sprite = vlFirstTeamFlag;
                }

                if (vlSecondAvailable)
                {
                    BackgroundSecondTeamImg.sprite = CurrentBkg;
                    TeamSecondFlag.enabled = true;
                    TeamSecondFlag.sprite = vlSecondTeamFlag;
                }
            }
            else
            {
                AnimatePartialMatch(vlPlayerTeamId, vlTeamFirst, vlTeamSecond);
            }
        }
    }

    /// <summary>
    /// Draws both known teams of the saved match. GetTeamViaId must find both ids, because the flag
    /// and name are read from each result without a null check.
    /// </summary>
    private void InitMatchData()
    {
        En_TeamCompetitionType vlCompetitionType = vrcManager.Pr_TournamentManager.Pr_CompetitionInfo.Pr_CompetitionType;
        long vlTeamFirstId = Pr_MatchSaved.Pr_TeamFirstId;
        long vlTeamSecondId = Pr_MatchSaved.Pr_TeamSecondId;

        TeamInfoScript vlTeamFirst = vrcManager.Pr_TournamentManager.Pr_Teams.GetTeamViaId(vlTeamFirstId);
        TeamInfoScript vlTeamSecond = vrcManager.Pr_TournamentManager.Pr_Teams.GetTeamViaId(vlTeamSecondId);
        TournamentMatchDay vlMatch = vrcManager.Pr_TournamentManager.Pr_TournamentData.GetMatchById(Pr_MatchSaved.Pr_MatchId);

        TextManager vlKeyTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");

        TeamFirstFlag.enabled = true;
        TeamSecondFlag.enabled = true;

        TeamFirstFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vlTeamFirst.Pr_FlagFileName));
        TeamSecondFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vlTeamSecond.Pr_FlagFileName));

        TeamFirstName.text = vlTeamFirst.GetTeamNameForCurrentLanguage().ToUpper();
        TeamSecondName.text = vlTeamSecond.GetTeamNameForCurrentLanguage().ToUpper();

        // false applies the result, or the pending state, without tweens.
        InitMatchResultData(false);
    }

    /// <summary>
    /// Shows the saved match's state. A completed match gets win/lost backgrounds, colours and set
    /// counts, either directly or animated. A pending match gets CurrentBkg on both sides and a
    /// highlight on the player's team, and its score texts are left as they were.
    /// </summary>
    private void InitMatchResultData(bool vrpWithAnim)
    {
        long vlPlayerTeamId = vrcManager.Pr_TournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;

        long vlTeamFirstId = Pr_MatchSaved.Pr_TeamFirstId;
        long vlTeamSecondId = Pr_MatchSaved.Pr_TeamSecondId;

        if (Pr_MatchSaved.Pr_MatchCompleted)
        {
            bool vlFirstTeamWin = Pr_MatchSaved.Pr_TeamFirstWon;

            if (vrpWithAnim)
            {
                AnimateMatchCompleted(vlFirstTeamWin);
            }
            else
            {
                // Each side's win/lost choice mirrors the other side's. When Pr_TeamFirstWon is
                // true, the first row gets WinBkg and WinTeamNameColor and the second row gets
                // LostBkg and LostTeamNameColor.
                BackgroundFirstTeamImg.sprite = !vlFirstTeamWin ? LostBkg : WinBkg;
                BackgroundSecondTeamImg.sprite = !vlFirstTeamWin ? WinBkg : LostBkg;
                TeamFirstName.color = !vlFirstTeamWin ? LostTeamNameColor : WinTeamNameColor;
                TeamSecondName.color = !vlFirstTeamWin ? WinTeamNameColor : LostTeamNameColor;
                // The scores are the number of sets won by each team, not points.
                TeamFirstScore.text = Pr_MatchSaved.GetSetsWonByFirstTeam().ToString();
                TeamSecondScore.text = Pr_MatchSaved.GetSetsWonBySecondTeam().ToString();
                TeamFirstScore.color = !vlFirstTeamWin ? ScoreLostTeamColor : ScoreWinTeamColor;
                TeamSecondScore.color = !vlFirstTeamWin ? ScoreWinTeamColor : ScoreLostTeamColor;
            }
        }
        else
        {
            BackgroundFirstTeamImg.sprite = CurrentBkg;
            BackgroundSecondTeamImg.sprite = CurrentBkg;
            TeamFirstName.color = vlPlayerTeamId != vlTeamFirstId ? DefaultTeamNameColor : PlayerTeamNameColor;
            TeamSecondName.color = vlPlayerTeamId != vlTeamSecondId ? DefaultTeamNameColor : PlayerTeamNameColor;
        }
    }

    /// <summary>
    /// Receives the saved matches that have just been updated. The cell redraws, with animation,
    /// only when one of them concerns it.
    /// </summary>
    private void OnMatchesReload(List<TournamentMatchDaySaved> vrpMatchesToReload)
    {
        if (Pr_MatchSaved != null)
        {
            // In result mode, the cell reacts only when its own match id is in the list.
            TournamentMatchDaySaved vlMatch = vrpMatchesToReload.Find(vrlM => vrlM.Pr_MatchId == Pr_MatchSaved.Pr_MatchId);

            if (vlMatch != null)
            {
                InitMatchResultData(true);
            }
        }
        else
        {
            // In feeder mode, the predicate accepts any updated match that feeds one of this
            // slot's sides. The whole slot is then recomputed, so both sides are re-checked.
            TournamentMatchDaySaved vlMatch = vrpMatchesToReload.Find(vrlM => Pr_Match.GetTeamsFromMatchId(vrlM.Pr_MatchId));

            if (vlMatch != null)
            {
                InitPartialMatchData(false);
            }
        }
    }

    /// <summary>
    /// Blinks both flags without changing their sprites. Each flag fades to clear over 0.2s from
    /// time 0, then fades back to white starting at vrpDelay and lasting vrpDelay. With vrpDelay
    /// 0.3, that means clear at 0.2s, a gap, then fully white at 0.6s.
    /// </summary>
    protected void AnimateTeamsFlag(GoTweenFlow vrpFlow, float vrpDelay)
    {
        GoTween vlTeamFirstFlagApparition = new GoTween(TeamFirstFlag, 0.2f, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineOut));
        GoTween vlTeamFirstFlagDisparition = new GoTween(TeamFirstFlag, vrpDelay, new GoTweenConfig().colorProp("color", Color.white).setEaseType(GoEaseType.SineIn));
        vrpFlow.insert(0, vlTeamFirstFlagApparition);
        vrpFlow.insert(vrpDelay, vlTeamFirstFlagDisparition);

        GoTween vlTeamSecondFlagApparition = new GoTween(TeamSecondFlag, 0.2f, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineOut));
        GoTween vlTeamSecondFlagDisparition = new GoTween(TeamSecondFlag, vrpDelay, new GoTweenConfig().colorProp("color", Color.white).setEaseType(GoEaseType.SineIn));
        vrpFlow.insert(0, vlTeamSecondFlagApparition);
        vrpFlow.insert(vrpDelay, vlTeamSecondFlagDisparition);
    }

    /// <summary>
    /// Reveals a newly resolved flag. A side is animated only when it has a sprite and its Image is
    /// still disabled, so a flag that is already showing does not blink again. The sprite is
    /// assigned and the Image enabled when the fade-out completes, so the new flag appears during
    /// the fade-in.
    /// </summary>
    protected void AnimateTeamsFlag(GoTweenFlow vrpFlow, Sprite vrpTeamFirstFlag, Sprite vrpTeamSecondFlag, float vrpDelay)
    {
        if (vrpTeamFirstFlag != null && !TeamFirstFlag.enabled)
        {
            GoTween vlTeamFirstFlagApparition = new GoTween(TeamFirstFlag, 0.2f, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineOut));
            GoTween vlTeamFirstFlagDisparition = new GoTween(TeamFirstFlag, vrpDelay, new GoTweenConfig().colorProp("color", Color.white).setEaseType(GoEaseType.SineIn));

            vlTeamFirstFlagApparition.setOnCompleteHandler(x =>
            {
                TeamFirstFlag.enabled = true;
                TeamFirstFlag.sprite = vrpTeamFirstFlag;
            });

            vrpFlow.insert(0, vlTeamFirstFlagApparition);
            vrpFlow.insert(vrpDelay, vlTeamFirstFlagDisparition);
        }

        if (vrpTeamSecondFlag != null && !TeamSecondFlag.enabled)
        {
            GoTween vlTeamSecondFlagApparition = new GoTween(TeamSecondFlag, 0.2f, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineOut));
            GoTween vlTeamSecondFlagDisparition = new GoTween(TeamSecondFlag, vrpDelay, new GoTweenConfig().colorProp("color", Color.white).setEaseType(GoEaseType.SineIn));

            vlTeamSecondFlagApparition.setOnCompleteHandler(x =>
            {
                TeamSecondFlag.enabled = true;
                TeamSecondFlag.sprite = vrpTeamSecondFlag;
            });

            vrpFlow.insert(0, vlTeamSecondFlagApparition);
            vrpFlow.insert(vrpDelay, vlTeamSecondFlagDisparition);
        }
    }

    /// <summary>
    /// Replaces the score text of both teams. Each score fades to clear over vrpDelay, the handler
    /// then sets the set counts from Pr_MatchSaved, and the fade-in to the target colour starts at
    /// vrpDelay, right after. Because it reads Pr_MatchSaved, it needs a cell in saved-match mode.
    /// </summary>
    protected void AnimateTeamsScore(GoTweenFlow vrpFlow, Color vrpFirstTeamTargetColor, Color vrpSecondTeamTargetColor, float vrpDelay)
    {
        GoTween vlFirstTeamScoreApparition = new GoTween(TeamFirstScore, vrpDelay, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineIn));
        GoTween vlSecondTeamScoreApparition = new GoTween(TeamSecondScore, vrpDelay, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineIn));
        GoTween vlFirstTeamScoreDisparition = new GoTween(TeamFirstScore, vrpDelay, new GoTweenConfig().colorProp("color", vrpFirstTeamTargetColor).setEaseType(GoEaseType.SineIn));
        GoTween vlSecondTeamScoreDisparition = new GoTween(TeamSecondScore, vrpDelay, new GoTweenConfig().colorProp("color", vrpSecondTeamTargetColor).setEaseType(GoEaseType.SineIn));

        // Forcing the colour to clear before the text changes keeps the new number invisible until
        // its fade-in starts.
        vlFirstTeamScoreApparition.setOnCompleteHandler(x =>
        {
            TeamFirstScore.color = Color.clear;
            TeamFirstScore.text = Pr_MatchSaved.GetSetsWonByFirstTeam().ToString();
        });

        vlSecondTeamScoreApparition.setOnCompleteHandler(x =>
        {
            TeamSecondScore.color = Color.clear;
            TeamSecondScore.text = Pr_MatchSaved.GetSetsWonBySecondTeam().ToString();
        });

        vrpFlow.insert(0, vlFirstTeamScoreApparition);
        vrpFlow.insert(0, vlSecondTeamScoreApparition);
        vrpFlow.insert(vrpDelay, vlFirstTeamScoreDisparition);
        vrpFlow.insert(vrpDelay, vlSecondTeamScoreDisparition);
    }

    /// <summary>
    /// Reveals names of newly resolved teams. Only a side whose current text is empty is animated,
    /// so names already on screen keep their text and colour. For a side that is still unresolved,
    /// the target text is empty and the colour is clear, so that side stays blank.
    /// </summary>
    protected void AnimateTeamsName(GoTweenFlow vrpFlow, Color vrpFirstTeamTargetColor, Color vrpSecondTeamTargetColor, string vrpFirstTeamName, string vrpSecondTeamName, float vrpDelay)
    {
        GoTween vlFirstTeamNameApparition = new GoTween(TeamFirstName, 0.2f, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineOut));
        GoTween vlFirstTeamNameDisparition = new GoTween(TeamFirstName, vrpDelay, new GoTweenConfig().colorProp("color", vrpFirstTeamTargetColor).setEaseType(GoEaseType.SineIn));

        vlFirstTeamNameApparition.setOnCompleteHandler(x =>
        {
            TeamFirstName.text = vrpFirstTeamName;
        });

        GoTween vlSecondTeamNameApparition = new GoTween(TeamSecondName, 0.2f, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineIn));
        GoTween vlSecondTeamNameDisparition = new GoTween(TeamSecondName, vrpDelay, new GoTweenConfig().colorProp("color", vrpSecondTeamTargetColor).setEaseType(GoEaseType.SineIn));

        vlSecondTeamNameApparition.setOnCompleteHandler(x =>
        {
            TeamSecondName.text = vrpSecondTeamName;
        });

        // The texts are read before the flow plays, so the test sees the state before this
        // refresh.
        string vlCurrentFirstTeamName = TeamFirstName.text;
        string vlCurrentSecondTeamName = TeamSecondName.text;

        if (string.IsNullOrEmpty(vlCurrentFirstTeamName))
        {
            vrpFlow.insert(0, vlFirstTeamNameApparition);
            vrpFlow.insert(vrpDelay, vlFirstTeamNameDisparition);
        }

        if (string.IsNullOrEmpty(vlCurrentSecondTeamName))
        {
            vrpFlow.insert(0, vlSecondTeamNameApparition);
            vrpFlow.insert(vrpDelay, vlSecondTeamNameDisparition);
        }
    }

    /// <summary>
    /// Recolours names without changing their text. The first name has two fade-to-clear tweens at
    /// time 0 and then fades to its target colour from vrpDelay. The second name has no fade-out:
    /// it only moves from its current colour to its target colour, starting at vrpDelay.
    /// </summary>
    protected void AnimateTeamsName(GoTweenFlow vrpFlow, Color vrpFirstTeamTargetColor, Color vrpSecondTeamTargetColor, float vrpDelay)
    {
        GoTween vlFirstTeamNameApparition = new GoTween(TeamFirstName, 0.2f, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineOut));
        GoTween vlFirstTeamNameDisparition = new GoTween(TeamFirstName, vrpDelay, new GoTweenConfig().colorProp("color", vrpFirstTeamTargetColor).setEaseType(GoEaseType.SineIn));

        GoTween vlFirstTeamNameApparition1 = new GoTween(TeamFirstName, 0.2f, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineIn));

        GoTween vlSecondTeamNameApparition = new GoTween(TeamSecondName, vrpDelay, new GoTweenConfig().colorProp("color", vrpSecondTeamTargetColor).setEaseType(GoEaseType.SineIn));

        vrpFlow.insert(0, vlFirstTeamNameApparition);
        vrpFlow.insert(0, vlFirstTeamNameApparition1);
        vrpFlow.insert(vrpDelay, vlFirstTeamNameDisparition);

        vrpFlow.insert(vrpDelay, vlSecondTeamNameApparition);
    }

    /// <summary>
    /// Swaps backgrounds. A null target leaves that side untouched. Each side fades to clear over
    /// 0.3s, the sprite is swapped on completion, and it fades back to white from 0.3s to 0.5s.
    /// These timings are fixed and do not depend on any transition speed.
    /// </summary>
    protected void AnimateBackground(GoTweenFlow vrpFlow, Sprite vrpFirstTeamTargetBkg, Sprite vrpSecondTeamTargetBkg)
    {
        if (vrpFirstTeamTargetBkg != null)
        {
            GoTween vlImageFirstApparition = new GoTween(BackgroundFirstTeamImg, 0.3f, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineOut));
            vlImageFirstApparition.setOnCompleteHandler(x => { BackgroundFirstTeamImg.sprite = vrpFirstTeamTargetBkg; });
            GoTween vlImageFirstDisparition = new GoTween(BackgroundFirstTeamImg, 0.2f, new GoTweenConfig().colorProp("color", Color.white).setEaseType(GoEaseType.SineIn));

            vrpFlow.insert(0, vlImageFirstApparition);
            vrpFlow.insert(0.3f, vlImageFirstDisparition);
        }

        if (vrpSecondTeamTargetBkg != null)
        {
            GoTween vlImageSecondApparition = new GoTween(BackgroundSecondTeamImg, 0.3f, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineOut));
            vlImageSecondApparition.setOnCompleteHandler(x => { BackgroundSecondTeamImg.sprite = vrpSecondTeamTargetBkg; });
            GoTween vlImageSecondDisparition = new GoTween(BackgroundSecondTeamImg, 0.2f, new GoTweenConfig().colorProp("color", Color.white).setEaseType(GoEaseType.SineIn));

            vrpFlow.insert(0, vlImageSecondApparition);
            vrpFlow.insert(0.3f, vlImageSecondDisparition);
        }
    }

    /// <summary>
    /// Animated refresh for feeder mode, run when a feeder match finishes after the first draw. It
    /// combines background, flag and name tweens on one flow with a 0.3s transition.
    /// </summary>
    public virtual void AnimatePartialMatch(long vrpPlayerTeamId, TeamInfoScript vrpTeamFirst, TeamInfoScript vrpTeamSecond)
    {
        GoTweenFlow vlFlow = new GoTweenFlow();
        float vlTransitionSpeed = 0.3f;
        Sprite vlTeamRightBkg = null;
        Sprite vlTeamLeftBkg = null;

        // Only a resolved side whose background texture is not already CurrentBkg's texture gets a
        // new background. Textures are compared by name, so the Image must already hold a sprite.
        // Right maps to the first team and left to the second.
        if ((vrpTeamFirst != null) && (!BackgroundFirstTeamImg.sprite.texture.name.Equals(CurrentBkg.texture.name)))
        {
            vlTeamRightBkg = CurrentBkg;
        }

        if ((vrpTeamSecond != null) && (!BackgroundSecondTeamImg.sprite.texture.name.Equals(CurrentBkg.texture.name)))
        {
            vlTeamLeftBkg = CurrentBkg;
        }

        AnimateBackground(vlFlow, vlTeamRightBkg, vlTeamLeftBkg);

        // An unresolved side passes a null sprite, which makes AnimateTeamsFlag skip it.
        Sprite vlFirstTeamFlag = vrpTeamFirst == null ? null : UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrpTeamFirst.Pr_FlagFileName));
        Sprite vlSecondTeamFlag = vrpTeamSecond == null ? null : UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrpTeamSecond.Pr_FlagFileName));
        AnimateTeamsFlag(vlFlow, vlFirstTeamFlag, vlSecondTeamFlag, vlTransitionSpeed);

        // Uses the same colour and name rules as the direct draw, with the names upper-cased here
        // because AnimateTeamsName assigns the text as given.
        Color vlFirstTeamColor = vrpTeamFirst == null ? Color.clear : vrpPlayerTeamId != vrpTeamFirst.Pr_Id ? DefaultTeamNameColor : PlayerTeamNameColor;
        Color vlSecondTeamColor = vrpTeamSecond == null ? Color.clear : vrpPlayerTeamId != vrpTeamSecond.Pr_Id ? DefaultTeamNameColor : PlayerTeamNameColor;
        string vlFirstTeamName = vrpTeamFirst == null ? string.Empty : vrpTeamFirst.GetTeamNameForCurrentLanguage().ToUpper();
        string vlSecondTeamName = vrpTeamSecond == null ? string.Empty : vrpTeamSecond.GetTeamNameForCurrentLanguage().ToUpper();
        AnimateTeamsName(vlFlow, vlFirstTeamColor, vlSecondTeamColor, vlFirstTeamName, vlSecondTeamName, vlTransitionSpeed);

        // Nothing moves until play. Every tween was only inserted into the flow with its start
        // time.
        vlFlow.play();
    }

    /// <summary>
    /// Animated switch to a completed result, used when a saved match is reloaded as finished.
    /// Backgrounds go to win/lost, flags blink, names are recoloured and scores are replaced.
    /// Everything fades out from time 0 and back in from 0.3s, so the whole change ends at about
    /// 0.6s.
    /// </summary>
    public virtual void AnimateMatchCompleted(bool vrpFirstTeamWin)
    {
        float vlTransitionSpeed = 0.3f;
        GoTweenFlow vlFlow = new GoTweenFlow();
        Sprite vlImageBackTeamFirst = !vrpFirstTeamWin ? LostBkg : WinBkg;
        Sprite vlImageBackTeamSecond = !vrpFirstTeamWin ? WinBkg : LostBkg;

        AnimateBackground(vlFlow, vlImageBackTeamFirst, vlImageBackTeamSecond);
        AnimateTeamsFlag(vlFlow, vlTransitionSpeed);

        // These hold name colours, passed to the name overload that keeps the current text. The
        // score colours come next.
        Color vlColorScoreTeamFirst = !vrpFirstTeamWin ? LostTeamNameColor : WinTeamNameColor;
        Color vlColorScoreTeamSecond = !vrpFirstTeamWin ? WinTeamNameColor : LostTeamNameColor;
        AnimateTeamsName(vlFlow, vlColorScoreTeamFirst, vlColorScoreTeamSecond, vlTransitionSpeed);

        Color vlScoreColorTeamFirst = !vrpFirstTeamWin ? ScoreLostTeamColor : ScoreWinTeamColor;
        Color vlScoreColorTeamSecond = !vrpFirstTeamWin ? ScoreWinTeamColor : ScoreLostTeamColor;
        AnimateTeamsScore(vlFlow, vlScoreColorTeamFirst, vlScoreColorTeamSecond, vlTransitionSpeed);

        vlFlow.play();
    }
}
