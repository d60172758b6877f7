/*
 * Shows one match cell of a tournament bracket as two team rows, each with a background, flag,
 * name and score. A cell is set up in one of two modes. In the first, a saved match supplies both
 * team ids. In the second, a match-day entry leaves its teams to be taken from earlier matches
 * once those are completed. Both Init overloads subscribe to the manager's MatchesReload event;
 * when a reload lists a match the cell depends on, the cell updates itself through GoTween flows
 * instead of setting values directly. Every flag sprite loaded from the "flags" bundle is kept in
 * _flagsHolder until OnDestroy calls DisposeAllDisposeMembers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Resources;
using Resources.ResourcesManagement;
using Localization;
using Saveable;
using System.Linq;
using Core.Reflection;
using System;

namespace UI.Table
{
    public class TournamentBracketMatch : MonoBehaviour
    {
        [SerializeField]
        private Image _backgroundFirstTeamImage;
        [SerializeField]
        private Image _backgroundSecondTeamImage;
        [SerializeField]
        private Image _teamFirstFlag;
        [SerializeField]
        private Image _teamSecondFlag;
        [SerializeField]
        private Text _teamFirstName;
        [SerializeField]
        private Text _teamSecondName;
        [SerializeField]
        private Text _teamFirstScore;
        [SerializeField]
        private Text _teamSecondScore;
        /// <summary>
        /// Background sprites for a completed match: the winner's row gets _winBackground and the
        /// loser's row gets _lostBackground; _currentBackground marks a row whose team is known but
        /// whose match is not finished.
        /// </summary>
        [SerializeField]
        private Sprite _winBackground;
        [SerializeField]
        private Sprite _lostBackground;
        [SerializeField]
        private Sprite _currentBackground;
        [SerializeField]
        private Color _winTeamNameColor;
        [SerializeField]
        private Color _lostTeamNameColor;
        [SerializeField]
        private Color _defaultTeamNameColor;
        [SerializeField]
        private Color _playerTeamNameColor;
        [SerializeField]
        private Color _scoreWinTeamColor;
        [SerializeField]
        private Color _scoreLostTeamColor;

        /// <summary>
        /// Set only by the match-day Init overload; the saved-match overload clears it, and
        /// OnMatchesReload falls back to it when MatchSaved is null.
        /// </summary>
        private TournamentMatchDay _match;
        private TournamentBracketManager _manager;
        private AssetBundleManager _assetBundleManager;

        /// <summary>
        /// Holds every flag asset this cell has loaded, so the sprites assigned to the flag images
        /// stay referenced until OnDestroy disposes the marked members. The initial capacity of 2
        /// fits one load per team, but the list keeps growing with each partial or full reload that
        /// loads flags again.
        /// </summary>
        [Dispose]
        private List<SmartAsset<Sprite>> _flagsHolder = new List<SmartAsset<Sprite>>(2);

        /// <summary>
        /// The saved match this cell shows in full mode; it stays null for a cell built only from a
        /// match-day entry.
        /// </summary>
        public TournamentMatchDaySaved MatchSaved { get; private set; }

        private void OnDestroy()
        {
            this.DisposeAllDisposeMembers();
        }

        /// <summary>
        /// Full mode, for a match whose two team ids are already stored in the save. Fills flags,
        /// names and static result styling at once.
        /// </summary>
        public void Init(TournamentBracketManager manager, TournamentMatchDaySaved matchSaved, AssetBundleManager assetBundleManager)
        {
            _assetBundleManager = assetBundleManager;

            _manager = manager;
            MatchSaved = matchSaved;

            // A null _match here means the match-day overload did not run earlier; only that
            // overload subscribes unconditionally.
            if (_match == null)
            {
                _manager.MatchesReload += OnMatchesReload;
            }

            // Cleared so the cell is no longer treated as a partial match.
            _match = null;

            InitMatchData();
        }

        /// <summary>
        /// Partial mode, for a bracket slot whose teams come from the results of earlier matches
        /// referenced by the match-day entry's team list.
        /// </summary>
        public void Init(TournamentBracketManager manager, TournamentMatchDay match, AssetBundleManager assetBundleManager)
        {
            _assetBundleManager = assetBundleManager;

            _manager = manager;
            _match = match;

            _manager.MatchesReload += OnMatchesReload;

            // True, so any team that is already decided is written straight into the widgets
            // without animation.
            InitPartialMatchData(true);
        }

        /// <summary>
        /// Works out which teams are decided for this slot and shows them, either directly
        /// (fromInit true) or through AnimatePartialMatch (false, from a reload). The entry must
        /// hold one team with FirstTeam set and one without, because both are dereferenced for
        /// their MatchId. If neither earlier match is completed, nothing is changed.
        /// </summary>
        public void InitPartialMatchData(bool fromInit)
        {
            TournamentMatchTeam firstTeam = _match.Teams.FirstOrDefault(t => t.FirstTeam);
            TournamentMatchTeam secondTeam = _match.Teams.FirstOrDefault(t => !t.FirstTeam);
            // Each slot team refers to an earlier match by id; that saved match decides which real
            // team fills the slot.
            TournamentMatchDaySaved firstTeamPrevMatch = _manager.TournamentManager.TournamentSaved.GetMatchById(firstTeam.MatchId);
            TournamentMatchDaySaved secondTeamPrevMatch = _manager.TournamentManager.TournamentSaved.GetMatchById(secondTeam.MatchId);
            int playerTeamId = _manager.TournamentManager.CompetitionInfo.PlayerTeamId;

            TeamInfo showedTeam = null;
            TeamInfo showedSecondTeam = null;

            if (firstTeamPrevMatch.MatchCompleted)
            {
                // WinningTeam chooses whether the slot takes the winner or the loser of the
                // earlier match. For example, with FirstTeamId 4, SecondTeamId 9 and FirstTeamWon
                // false, a WinningTeam slot takes team 9 and a losing-team slot takes team 4.
                int winTeamId = firstTeam.WinningTeam
                    ? firstTeamPrevMatch.FirstTeamWon
                        ? firstTeamPrevMatch.FirstTeamId
                        : firstTeamPrevMatch.SecondTeamId
                    : !firstTeamPrevMatch.FirstTeamWon
                        ? firstTeamPrevMatch.FirstTeamId
                        : firstTeamPrevMatch.SecondTeamId;
                showedTeam = _manager.TournamentManager.TeamsDataManager.GetTeam(winTeamId);
            }

            if (secondTeamPrevMatch.MatchCompleted)
            {
                int winTeamId = secondTeam.WinningTeam
                    ? secondTeamPrevMatch.FirstTeamWon
                        ? secondTeamPrevMatch.FirstTeamId
                        : secondTeamPrevMatch.SecondTeamId
                    : !secondTeamPrevMatch.FirstTeamWon
                        ? secondTeamPrevMatch.FirstTeamId
                        : secondTeamPrevMatch.SecondTeamId;
                showedSecondTeam = _manager.TournamentManager.TeamsDataManager.GetTeam(winTeamId);
            }

            // Runs when at least one side is decided; a side that is still open keeps null and is
            // drawn empty.
            if (showedTeam != null || showedSecondTeam != null)
            {
                if (fromInit)
                {
                    bool hasFirstTeam = showedTeam != null;
                    bool hasSecondTeam = showedSecondTeam != null;

                    // Color.clear together with an empty name hides the row text of an undecided
                    // side; the player's own team gets its highlight color.
                    Color firstTeamColor = hasFirstTeam
                        ? playerTeamId == showedTeam.Id ? _playerTeamNameColor : _defaultTeamNameColor
                        : Color.clear;
                    Color secondTeamColor = hasSecondTeam
                        ? playerTeamId == showedSecondTeam.Id ? _playerTeamNameColor : _defaultTeamNameColor
                        : Color.clear;

                    string firstTeamName = hasFirstTeam ? showedTeam.TeamTranslatedName() : "";
                    string secondTeamName = hasSecondTeam ? showedSecondTeam.TeamTranslatedName() : "";

                    _teamFirstName.text = firstTeamName.ToUpper();
                    _teamSecondName.text = secondTeamName.ToUpper();
                    _teamFirstName.color = firstTeamColor;
                    _teamSecondName.color = secondTeamColor;

                    // Only a decided side switches to the current background and gets a flag, so
                    // the undecided side keeps its prefab appearance.
                    if (hasFirstTeam)
                    {
                        _backgroundFirstTeamImage.sprite = _currentBackground;
                        _teamFirstFlag.enabled = true;
                        SmartAsset<Sprite> firstTeamFlag = _assetBundleManager.GetAssetFromBundle<Sprite>("flags", showedTeam.FlagFileName);
                        _flagsHolder.Add(firstTeamFlag);
                        _teamFirstFlag.sprite = firstTeamFlag.Value;
                    }
                    if (hasSecondTeam)
                    {
                        _backgroundSecondTeamImage.sprite = _currentBackground;
                        _teamSecondFlag.enabled = true;
                        SmartAsset<Sprite> secondTeamFlag = _assetBundleManager.GetAssetFromBundle<Sprite>("flags", showedSecondTeam.FlagFileName);
                        _flagsHolder.Add(secondTeamFlag);
                        _teamSecondFlag.sprite = secondTeamFlag.Value;
                    }
                }
                else
                {
                    // The reload path hands both sides to the virtual animation, which decides per
                    // side what actually changes.
                    AnimatePartialMatch(playerTeamId, showedTeam, showedSecondTeam);
                }
            }
        }

        /// <summary>
        /// Loads both flags and upper-case names from the team ids in MatchSaved, then applies the
        /// result styling without animation.
        /// </summary>
        private void InitMatchData()
        {
            int firstTeamId = MatchSaved.FirstTeamId;
            int secondTeamId = MatchSaved.SecondTeamId;
            TeamInfo firstTeamInfo = _manager.TournamentManager.TeamsDataManager.GetTeam(firstTeamId);
            TeamInfo secondTeamInfo = _manager.TournamentManager.TeamsDataManager.GetTeam(secondTeamId);

            _teamFirstFlag.enabled = true;
            SmartAsset<Sprite> firstTeamFlag = _assetBundleManager.GetAssetFromBundle<Sprite>("flags", firstTeamInfo.FlagFileName);
            _flagsHolder.Add(firstTeamFlag);
            _teamFirstFlag.sprite = firstTeamFlag.Value;
            _teamSecondFlag.enabled = true;
            SmartAsset<Sprite> secondTeamFlag = _assetBundleManager.GetAssetFromBundle<Sprite>("flags", secondTeamInfo.FlagFileName);
            _flagsHolder.Add(secondTeamFlag);
            _teamSecondFlag.sprite = secondTeamFlag.Value;

            _teamFirstName.text = firstTeamInfo.TeamTranslatedName().ToUpper();
            _teamSecondName.text = secondTeamInfo.TeamTranslatedName().ToUpper();

            InitMatchResultData(false);
        }

        /// <summary>
        /// Styles the cell from the saved result. A completed match sets win/lost backgrounds, name
        /// and score colors and the set counts, either at once or through AnimateMatchCompleted. An
        /// open match gets the current background on both rows, with the player's team highlighted.
        /// Scores are written only for a completed match.
        /// </summary>
        private void InitMatchResultData(bool withAnim)
        {
            int playerTeamId = _manager.TournamentManager.CompetitionInfo.PlayerTeamId;
            int firstTeamId = MatchSaved.FirstTeamId;
            int secondTeamId = MatchSaved.SecondTeamId;

            if (MatchSaved.MatchCompleted)
            {
                bool firstTeamWon = MatchSaved.FirstTeamWon;

                if (withAnim)
                {
                    AnimateMatchCompleted(firstTeamWon);
                }
                else
                {
                    _backgroundFirstTeamImage.sprite = firstTeamWon ? _winBackground : _lostBackground;
                    _backgroundSecondTeamImage.sprite = firstTeamWon ? _lostBackground : _winBackground;
                    _teamFirstName.color = firstTeamWon ? _winTeamNameColor : _lostTeamNameColor;
                    _teamSecondName.color = firstTeamWon ? _lostTeamNameColor : _winTeamNameColor;

                    // The set counts come straight from the save, e.g. 3 and 1 for a 3–1 result;
                    // the winner's score color is chosen by FirstTeamWon, not by comparing these
                    // numbers.
                    _teamFirstScore.text = MatchSaved.FirstTeamWonSetsCount.ToString();
                    _teamSecondScore.text = MatchSaved.SecondTeamWonSetsCount.ToString();
                    _teamFirstScore.color = firstTeamWon ? _scoreWinTeamColor : _scoreLostTeamColor;
                    _teamSecondScore.color = firstTeamWon ? _scoreLostTeamColor : _scoreWinTeamColor;
                }
            }
            else
            {
                _backgroundFirstTeamImage.sprite = _currentBackground;
                _backgroundSecondTeamImage.sprite = _currentBackground;
                _teamFirstName.color = (playerTeamId == firstTeamId) ? _playerTeamNameColor : _defaultTeamNameColor;
                _teamSecondName.color = (playerTeamId == secondTeamId) ? _playerTeamNameColor : _defaultTeamNameColor;
            }
        }

        /// <summary>
        /// Reacts to the manager's reload list. A full-mode cell refreshes only when its own match
        /// id is listed. A partial cell refreshes when the entry's GetTeamsFromMatchId accepts any
        /// listed id.
        /// </summary>
        private void OnMatchesReload(List<TournamentMatchDaySaved> matchesToReload)
        {
            if (MatchSaved != null)
            {
                if (matchesToReload.Find(m => m.MatchId == MatchSaved.MatchId) != null)
                {
                    // Animated, because the cell is already on screen when a reload arrives.
                    InitMatchResultData(true);
                }
            }
            else
            {
                if (matchesToReload.Find(m => _match.GetTeamsFromMatchId(m.MatchId)) != null)
                {
                    InitPartialMatchData(false);
                }
            }
        }

        /// <summary>
        /// Fades both flags out and back in without changing their sprites. Each hide runs 0.2 s
        /// from the start of the flow, and each show starts at delay and also lasts delay; with 0.3
        /// that is hidden by 0.2 s and fully shown at 0.6 s.
        /// </summary>
        protected void AnimateTeamsFlag(GoTweenFlow flow, float delay)
        {
            GoTween teamFlagFirstHide = new GoTween(_teamFirstFlag, 0.2f, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineOut));
            GoTween teamFlagFirstShow = new GoTween(_teamFirstFlag, delay, new GoTweenConfig().colorProp("color", Color.white).setEaseType(GoEaseType.SineIn));

            flow.insert(0, teamFlagFirstHide);
            flow.insert(delay, teamFlagFirstShow);

            GoTween teamFlagSecondHide = new GoTween(_teamSecondFlag, 0.2f, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineOut));
            GoTween teamFlagSecondShow = new GoTween(_teamSecondFlag, delay, new GoTweenConfig().colorProp("color", Color.white).setEaseType(GoEaseType.SineIn));

            flow.insert(0, teamFlagSecondHide);
            flow.insert(delay, teamFlagSecondShow);
        }

        /// <summary>
        /// Reveals a flag only when a sprite is given and its image is still disabled, so a flag
        /// that is already shown is not animated again. The sprite and the enabled flag are set in
        /// the hide tween's completion handler, so the swap happens while the image is transparent.
        /// </summary>
        protected void AnimateTeamsFlag(GoTweenFlow flow, Sprite teamFirstFlag, Sprite teamSecondFlag, float delay)
        {
            if (teamFirstFlag != null && !_teamFirstFlag.enabled)
            {
                GoTween teamFlagFirstHide = new GoTween(_teamFirstFlag, 0.2f, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineOut));
                GoTween teamFlagFirstShow = new GoTween(_teamFirstFlag, delay, new GoTweenConfig().colorProp("color", Color.white).setEaseType(GoEaseType.SineIn));

                teamFlagFirstHide.setOnCompleteHandler(x =>
                {
                    _teamFirstFlag.enabled = true;
                    _teamFirstFlag.sprite = teamFirstFlag;
                });

                flow.insert(0, teamFlagFirstHide);
                flow.insert(delay, teamFlagFirstShow);
            }
            if (teamSecondFlag != null && !_teamSecondFlag.enabled)
            {
                GoTween teamFlagSecondHide = new GoTween(_teamSecondFlag, 0.2f, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineOut));
                GoTween teamFlagSecondShow = new GoTween(_teamSecondFlag, delay, new GoTweenConfig().colorProp("color", Color.white).setEaseType(GoEaseType.SineIn));

                teamFlagSecondHide.setOnCompleteHandler(x =>
                {
                    _teamSecondFlag.enabled = true;
                    _teamSecondFlag.sprite = teamSecondFlag;
                });

                flow.insert(0, teamFlagSecondHide);
                flow.insert(delay, teamFlagSecondShow);
            }
        }

        /// <summary>
        /// Cross-fades both scores. They fade to clear over delay from the start, and the new set
        /// counts from MatchSaved are written when each fade ends. They then fade to their target
        /// colors from delay to 2 × delay, i.e. 0.3 s to 0.6 s with the default delay.
        /// </summary>
        protected void AnimateTeamsScore(GoTweenFlow flow, Color firstTeamTargetColor, Color secondTeamTargetColor, float delay)
        {
            GoTween firstTeamScoreHide = new GoTween(_teamFirstScore, delay, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineIn));
            GoTween secondTeamScoreHide = new GoTween(_teamSecondScore, delay, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineIn));
            GoTween firstTeamScoreShow = new GoTween(_teamFirstScore, delay, new GoTweenConfig().colorProp("color", firstTeamTargetColor).setEaseType(GoEaseType.SineIn));
            GoTween secondTeamScoreShow = new GoTween(_teamSecondScore, delay, new GoTweenConfig().colorProp("color", secondTeamTargetColor).setEaseType(GoEaseType.SineIn));

            firstTeamScoreHide.setOnCompleteHandler(x =>
            {
                _teamFirstScore.color = Color.clear;
                _teamFirstScore.text = MatchSaved.FirstTeamWonSetsCount.ToString();
            });
            secondTeamScoreHide.setOnCompleteHandler(x =>
            {
                _teamSecondScore.color = Color.clear;
                _teamSecondScore.text = MatchSaved.SecondTeamWonSetsCount.ToString();
            });

            flow.insert(0, firstTeamScoreHide);
            flow.insert(0, secondTeamScoreHide);
            flow.insert(delay, firstTeamScoreShow);
            flow.insert(delay, secondTeamScoreShow);
        }

        /// <summary>
        /// Writes names only into rows whose current text is null or empty, which is the state an
        /// undecided side is left in. The check reads the text when the flow is built, before any
        /// handler runs, so a row already showing a name is left untouched. The new text is set
        /// when the 0.2 s fade-out ends, then the row fades in to its target color.
        /// </summary>
        protected void AnimateTeamsName(GoTweenFlow flow, Color firstTeamTargetColor, Color secondTeamTargetColor, string firstTeamName, string secondTeamName, float delay)
        {
            GoTween teamNameFirstHide = new GoTween(_teamFirstName, 0.2f, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineOut));
            GoTween teamNameFirstShow = new GoTween(_teamFirstName, delay, new GoTweenConfig().colorProp("color", firstTeamTargetColor).setEaseType(GoEaseType.SineIn));

            teamNameFirstHide.setOnCompleteHandler(x =>
            {
                _teamFirstName.text = firstTeamName;
            });

            GoTween teamNameSecondHide = new GoTween(_teamSecondName, 0.2f, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineIn));
            GoTween teamNameSecondShow = new GoTween(_teamSecondName, delay, new GoTweenConfig().colorProp("color", secondTeamTargetColor).setEaseType(GoEaseType.SineIn));

            teamNameSecondHide.setOnCompleteHandler(x =>
            {
                _teamSecondName.text = secondTeamName;
            });

            string firstTeamCurrentName = _teamFirstName.text;
            string secondTeamCurrentName = _teamSecondName.text;

            if (string.IsNullOrEmpty(firstTeamCurrentName))
            {
                flow.insert(0, teamNameFirstHide);
                flow.insert(delay, teamNameFirstShow);
            }

            if (string.IsNullOrEmpty(secondTeamCurrentName))
            {
                flow.insert(0, teamNameSecondHide);
                flow.insert(delay, teamNameSecondShow);
            }
        }

        /// <summary>
        /// Fades both names out and back to new colors without changing their text; used when a
        /// completed result recolors already known teams.
        /// </summary>
        protected void AnimateTeamsName(GoTweenFlow flow, Color firstTeamTargetColor, Color secondTeamTargetColor, float delay)
        {
            GoTween teamNameFirstHide = new GoTween(_teamFirstName, 0.2f, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineOut));
            GoTween teamNameFirstShow = new GoTween(_teamFirstName, delay, new GoTweenConfig().colorProp("color", firstTeamTargetColor).setEaseType(GoEaseType.SineIn));
            GoTween teamNameSecondHide = new GoTween(_teamSecondName, 0.2f, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineIn));
            GoTween teamNameSecondShow = new GoTween(_teamSecondName, delay, new GoTweenConfig().colorProp("color", secondTeamTargetColor).setEaseType(GoEaseType.SineIn));

            flow.insert(0, teamNameFirstHide);
            flow.insert(0, teamNameSecondHide);
            flow.insert(delay, teamNameFirstShow);
            flow.insert(delay, teamNameSecondShow);
        }

        /// <summary>
        /// For each side with a target sprite, fades the background to clear over 0.3 s, swaps the
        /// sprite when that fade ends, then fades back to white from 0.3 s to 0.5 s. A null target
        /// leaves that side unchanged.
        /// </summary>
        protected void AnimateBackground(GoTweenFlow flow, Sprite firstTeamTargetBkg, Sprite secondTeamTargetBkg)
        {
            if (firstTeamTargetBkg != null)
            {
                GoTween firstTeamBkgHide = new GoTween(_backgroundFirstTeamImage, 0.3f, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineOut));

                firstTeamBkgHide.setOnCompleteHandler(x =>
                {
                    _backgroundFirstTeamImage.sprite = firstTeamTargetBkg;
                });

                GoTween firstTeamBkgShow = new GoTween(_backgroundFirstTeamImage, 0.2f, new GoTweenConfig().colorProp("color", Color.white).setEaseType(GoEaseType.SineIn));

                flow.insert(0, firstTeamBkgHide);
                flow.insert(0.3f, firstTeamBkgShow);
            }

            if (secondTeamTargetBkg != null)
            {
                GoTween secondTeamBkgHide = new GoTween(_backgroundSecondTeamImage, 0.3f, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.SineOut));

                secondTeamBkgHide.setOnCompleteHandler(x =>
                {
                    _backgroundSecondTeamImage.sprite = secondTeamTargetBkg;
                });

                GoTween secondTeamBkgShow = new GoTween(_backgroundSecondTeamImage, 0.2f, new GoTweenConfig().colorProp("color", Color.white).setEaseType(GoEaseType.SineIn));

                flow.insert(0, secondTeamBkgHide);
                flow.insert(0.3f, secondTeamBkgShow);
            }
        }

        /// <summary>
        /// Animates the sides of a partial match that a reload has just decided. It builds one flow
        /// from the background, flag and name helpers and plays them together.
        /// </summary>
        public virtual void AnimatePartialMatch(int playerTeamId, TeamInfo teamFirst, TeamInfo teamSecond)
        {
            GoTweenFlow flow = new GoTweenFlow();
            float delay = 0.3f;
            Sprite firstTeamBkg = null;
            Sprite secondTeamBkg = null;

            // Compares texture names to see whether the row already shows the current background;
            // a side that already matches, or has no team, gets a null target so AnimateBackground
            // skips it.
            if (teamFirst != null && !_backgroundFirstTeamImage.sprite.texture.name.Equals(_currentBackground.texture.name))
            {
                firstTeamBkg = _currentBackground;
            }
            if (teamSecond != null && !_backgroundSecondTeamImage.sprite.texture.name.Equals(_currentBackground.texture.name))
            {
                secondTeamBkg = _currentBackground;
            }
            AnimateBackground(flow, firstTeamBkg, secondTeamBkg);

            Sprite firstTeamFlag = null;
            Sprite secondTeamFlag = null;

            // The flag is loaded here and kept in _flagsHolder. AnimateTeamsFlag still applies it
            // only if the image is disabled.
            if (teamFirst != null)
            {
                SmartAsset<Sprite> firstFlagAsset = _assetBundleManager.GetAssetFromBundle<Sprite>("flags", teamFirst.FlagFileName);
                _flagsHolder.Add(firstFlagAsset);
                firstTeamFlag = firstFlagAsset.Value;
            }
            if (teamSecond != null)
            {
                SmartAsset<Sprite> secondFlagAsset = _assetBundleManager.GetAssetFromBundle<Sprite>("flags", teamSecond.FlagFileName);
                _flagsHolder.Add(secondFlagAsset);
                secondTeamFlag = secondFlagAsset.Value;
            }

            AnimateTeamsFlag(flow, firstTeamFlag, secondTeamFlag, delay);

            // Same color rule as the direct path: player highlight, default color, or clear for an
            // undecided side.
            Color firstTeamColor = teamFirst != null ? playerTeamId == teamFirst.Id ? _playerTeamNameColor : _defaultTeamNameColor : Color.clear;
            Color secondTeamColor = teamSecond != null ? playerTeamId == teamSecond.Id ? _playerTeamNameColor : _defaultTeamNameColor : Color.clear;

            string firstTeamName = teamFirst != null ? teamFirst.TeamTranslatedName().ToUpper() : "";
            string secondTeamName = teamSecond != null ? teamSecond.TeamTranslatedName().ToUpper() : "";
            // The name helper writes only into rows that are still empty, so a side decided
            // earlier keeps its text.
            AnimateTeamsName(flow, firstTeamColor, secondTeamColor, firstTeamName, secondTeamName, delay);

            flow.play();
        }

        /// <summary>
        /// Plays the transition to a finished result. Backgrounds swap to win/lost, and flags fade
        /// out and in without changing sprites. Names are recolored and scores are rewritten from
        /// MatchSaved, all in one flow with a 0.3 s delay.
        /// </summary>
        public virtual void AnimateMatchCompleted(bool firstTeamWin)
        {
            float delay = 0.3f;
            GoTweenFlow flow = new GoTweenFlow();

            Sprite firstTeamBkg = firstTeamWin ? _winBackground : _lostBackground;
            Sprite secondTeamBkg = firstTeamWin ? _lostBackground : _winBackground;

            AnimateBackground(flow, firstTeamBkg, secondTeamBkg);
            AnimateTeamsFlag(flow, delay);

            Color firstTeamNameColor = firstTeamWin ? _winTeamNameColor : _lostTeamNameColor;
            Color secondTeamNameColor = firstTeamWin ? _lostTeamNameColor : _winTeamNameColor;

            AnimateTeamsName(flow, firstTeamNameColor, secondTeamNameColor, delay);

            Color firsTeamScoreColor = firstTeamWin ? _scoreWinTeamColor : _scoreLostTeamColor;
            Color secondTeamScoreColor = firstTeamWin ? _scoreLostTeamColor : _scoreWinTeamColor;

            AnimateTeamsScore(flow, firsTeamScoreColor, secondTeamScoreColor, delay);

            flow.play();
        }
    }
}
