/*
 * Fills a knockout bracket view from tournament state and scrolls it to a match. ReloadBracket
 * reads the current stage's phase and initializes the slots of that round, the round after it and
 * every earlier knockout round. Each round except the sixteenth-round slots prefers the saved
 * stage's matches and falls back to the template matches in tournament data. Each slot receives
 * this manager, and RealoadMatches raises MatchesReload with the changed matches before scrolling
 * again. Scrolling finds the slot holding the first unplayed match, or the last slot of the
 * current round when there is none, and moves the content there after the scroll rect resets its
 * zoom.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Attributes;
using Resources.ResourcesManagement;
using Saveable;
using Sounds;
using Spine;
using Tournament;
using UI.Controls;
using UnityEngine;
using UnityEngine.UI;
using Event = UnityEngine.Event;

namespace UI.Table
{
    public class TournamentBracketManager : CoreBehaviour
    {
        /// <summary>
        /// Slot i of each array receives the i-th match returned for its stage, so every array
        /// needs at least as many entries as that stage has matches.
        /// </summary>
        [SerializeField] private TournamentBracketMatch[] _oneSixteenMatches;
        [SerializeField] private TournamentBracketMatch[] _oneEightMatches;
        [SerializeField] private TournamentBracketMatch[] _quarterFinalMatches;
        [SerializeField] private TournamentBracketMatch[] _semiFinalMatches;
        [SerializeField] private TournamentBracketMatch[] _finalMatches;
        [SerializeField] private PinchableScrollRect _scrollRect;
        [SerializeField] private Transform _contentMaskTransform;
        [SerializeField] private GameObject _content;
        
        [CoreInject] private AssetBundleManager _assetBundleManager;
        /// <summary>
        /// Injected, but InitBracket overwrites it with the manager it is given before the first
        /// reload.
        /// </summary>
        [field: CoreInject] public TournamentManager TournamentManager { get; private set; }

        /// <summary>
        /// Handlers receive exactly the list passed to RealoadMatches.
        /// </summary>
        public event OnEventMatchesReload MatchesReload;

        public void InitBracket(TournamentManager tournamentManager)
        {
            TournamentManager = tournamentManager;
            
            ReloadBracket();
        }

        public void ReloadBracket()
        {
            // The phase decides which rounds are filled. OneEight fills quarterfinals, eighths and
            // sixteenths, while Semifinals and Final both fill all five rounds. Any other phase
            // returns without touching a slot.
            var currentStage = TournamentManager.TournamentSaved.GetCurrentStage();
            var currentStageInfo = TournamentManager.TournamentData.GetStageById(currentStage.StageId);
            switch (currentStageInfo.Phase)
            {
                case TournamentPhase.Semifinals:
                case TournamentPhase.Final:
                    InitFinalsMatches();
                    InitSemiFinalsMatches();
                    InitQuarterFinalsMatches();
                    InitOneEightMatches();
                    InitOneSixteenthMatches();
                    break;
                
                case TournamentPhase.Quarterfinals:
                    InitSemiFinalsMatches();
                    InitQuarterFinalsMatches();
                    InitOneEightMatches();
                    InitOneSixteenthMatches();
                    break;
                
                case TournamentPhase.OneEight:
                    InitQuarterFinalsMatches();
                    InitOneEightMatches();
                    InitOneSixteenthMatches();
                    break;
                
                case TournamentPhase.OneSixteenth:
                    InitOneEightMatches();
                    InitOneSixteenthMatches();
                    break;
                
                default:
                    return;
            }
        }
        
        // Force realod on changed match (scenario)
        public void RealoadMatches(List<TournamentMatchDaySaved> matchesToReload)
        {
            MatchesReload?.Invoke(matchesToReload);
            
            // Scrolls immediately rather than through the delayed coroutine that the setup path
            // uses.
            ScrollToFirstUnplayedMatch(false);
        }

        private void InitOneSixteenthMatches()
        {
            var stage = TournamentManager.TournamentData.GetStageByPhase(TournamentPhase.OneSixteenth);
            // There is no template fallback here: the saved stage for this phase is read directly.
            var savedMatches = TournamentManager.TournamentSaved.GetStageById(stage.StageId).GetAllMatchesInStage();
            
            for (int i = 0; i < savedMatches.Count; i++)
            {
                var matchSaved = savedMatches[i];
                _oneSixteenMatches[i].Init(this, matchSaved, _assetBundleManager);
            }
        }

        private void InitOneEightMatches()
        {
            var stage = TournamentManager.TournamentData.GetStageByPhase(TournamentPhase.OneEight);
            
            // First check in savers if match exists (created in team dispositions manager, not touching template matches)
            if (TournamentManager.TournamentSaved.GetStageById(stage.StageId) != null)
            {
                var savedMatches = TournamentManager.TournamentSaved.GetStageById(stage.StageId).GetAllMatchesInStage();
            
                for (int i = 0; i < savedMatches.Count; i++)
                {
                    var matchSaved = savedMatches[i];
                    _oneEightMatches[i].Init(this, matchSaved, _assetBundleManager);
                }
            }
            else // If match is not saved, use template match
            {
                var templateMatches = TournamentManager.TournamentData.GetStageById(stage.StageId).GetAllMatchesInStage();
                
                for (int i = 0; i < templateMatches.Count; i++)
                {
                    var matchTemplate = templateMatches[i];
                    _oneEightMatches[i].Init(this, matchTemplate, _assetBundleManager);
                }
            }
        }

        private void InitQuarterFinalsMatches()
        {
            var stage = TournamentManager.TournamentData.GetStageByPhase(TournamentPhase.Quarterfinals);
            
            // First check in savers if match exists (created in team dispositions manager, not touching template matches)
            if (TournamentManager.TournamentSaved.GetStageById(stage.StageId) != null)
            {
                var savedMatches = TournamentManager.TournamentSaved.GetStageById(stage.StageId).GetAllMatchesInStage();

                for (int i = 0; i < savedMatches.Count; i++)
                {
                    var matchSaved = savedMatches[i];
                    _quarterFinalMatches[i].Init(this, matchSaved, _assetBundleManager);
                }
            }
            else // If match is not saved, use template match
            {
                var templateMatches = TournamentManager.TournamentData.GetStageById(stage.StageId).GetAllMatchesInStage();

                for (int i = 0; i < templateMatches.Count; i++)
                {
                    var matchTemplate = templateMatches[i];
                    _quarterFinalMatches[i].Init(this, matchTemplate, _assetBundleManager);
                }
            }
        }

        private void InitSemiFinalsMatches()
        {
            var stage = TournamentManager.TournamentData.GetStageByPhase(TournamentPhase.Semifinals);
            
            // First check in savers if match exists (created in team dispositions manager, not touching template matches)
            if (TournamentManager.TournamentSaved.GetStageById(stage.StageId) != null)
            {
                var savedMatches = TournamentManager.TournamentSaved.GetStageById(stage.StageId).GetAllMatchesInStage();

                for (int i = 0; i < savedMatches.Count; i++)
                {
                    var matchSaved = savedMatches[i];
                    _semiFinalMatches[i].Init(this, matchSaved, _assetBundleManager);
                }
            }
            else // If match is not saved, use template match
            {
                var templateMatches = TournamentManager.TournamentData.GetStageById(stage.StageId).GetAllMatchesInStage();

                for (int i = 0; i < templateMatches.Count; i++)
                {
                    var matchTemplate = templateMatches[i];
                    _semiFinalMatches[i].Init(this, matchTemplate, _assetBundleManager);
                }
            }
        }
        
        /// <summary>
        /// Same saved-or-template choice as the other rounds, except that the saved stage is looked
        /// up once and kept in a local.
        /// </summary>
        private void InitFinalsMatches()
        {
            var stage = TournamentManager.TournamentData.GetStageByPhase(TournamentPhase.Final);
            var stageSaved = TournamentManager.TournamentSaved.GetStageById(stage.StageId);

            // First check in savers if match exists (created in team dispositions manager, not touching template matches)
            if (stageSaved != null)
            {
                var savedMatches = stageSaved.GetAllMatchesInStage();

                for (int i = 0; i < savedMatches.Count; i++)
                {
                    var matchSaved = savedMatches[i];
                    _finalMatches[i].Init(this, matchSaved, _assetBundleManager);
                }
            }
            else // If match is not saved, use template match
            {
                var templateMatches = TournamentManager.TournamentData.GetStageById(stage.StageId).GetAllMatchesInStage();

                for (int i = 0; i < templateMatches.Count; i++)
                {
                    var matchTemplate = templateMatches[i];
                    _finalMatches[i].Init(this, matchTemplate, _assetBundleManager);
                }
            }
        }

        public void ScrollToFirstUnplayedMatch(bool fromInit)
        {
            // Passes -1 rather than a team id, the same value TimeTableSceneManager uses for its
            // general scroll; it passes the player team id when preparing the player's own match.
            var matchSaved = TournamentManager.GetFirstUnplayedMatch(-1);
            
            // During setup the scroll waits for end of frame and then 0.1 seconds before reading
            // positions. Otherwise it runs at once.
            if (fromInit) StartCoroutine(ScrollToMatchWaitForFrame(matchSaved));
            else ScrollToMatch(matchSaved);
        }

        private IEnumerator ScrollToMatchWaitForFrame(TournamentMatchDaySaved matchSaved)
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForSeconds(0.1f);
            ScrollToMatch(matchSaved);
        }
        
        /// <summary>
        /// Used only when there is no unplayed match and returns the last slot of the current
        /// round's array. Any phase not listed, including OneSixteenth, falls to the last of
        /// _oneSixteenMatches.
        /// </summary>
        private TournamentBracketMatch GetLastMatchBracketByCurrentStage()
        {
            var currentStage = TournamentManager.TournamentSaved.GetCurrentStage();
            var currentStageInfo = TournamentManager.TournamentData.GetStageById(currentStage.StageId);
            switch (currentStageInfo.Phase)
            {
                case TournamentPhase.Final:
                    return _finalMatches[_finalMatches.Length - 1];
                
                case TournamentPhase.Semifinals:
                    return _semiFinalMatches[_semiFinalMatches.Length - 1];
                
                case TournamentPhase.Quarterfinals:
                    return _quarterFinalMatches[_quarterFinalMatches.Length - 1];
                
                case TournamentPhase.OneEight:
                    return _oneEightMatches[_oneEightMatches.Length - 1];
                
                default:
                    return _oneSixteenMatches[_oneSixteenMatches.Length - 1];
            }
        }

        private void ScrollToMatch(TournamentMatchDaySaved matchSaved)
        {
            TournamentBracketMatch targetMatch;
            // Null means no unplayed match remains.
            if (matchSaved != null) 
            {
                // Init lists
                var allMatches = new List<TournamentBracketMatch>(_oneSixteenMatches.Length +
                                                                  _oneEightMatches.Length +
                                                                  _quarterFinalMatches.Length +
                                                                  _semiFinalMatches.Length +
                                                                  _finalMatches.Length);
                allMatches.AddRange(_oneSixteenMatches);
                allMatches.AddRange(_oneEightMatches);
                allMatches.AddRange(_quarterFinalMatches);
                allMatches.AddRange(_semiFinalMatches);
                allMatches.AddRange(_finalMatches);
                
                // Get wanted bracket match
                targetMatch = allMatches.FirstOrDefault(x=>x.MatchSaved.MatchId == matchSaved.MatchId);
            }
            else
            {
                targetMatch = GetLastMatchBracketByCurrentStage();
            }

            if (targetMatch != null)
            {
                var targetMatchRect = targetMatch.transform as RectTransform;
                
                SnapTo(targetMatchRect);
            }
        }

        private void SnapTo(RectTransform targetRectTransform)
        {
            // Reset zoom, forcing to snap after
            _scrollRect.ResetZoom(x =>
            {
                Canvas.ForceUpdateCanvases();
                
                var contentRect = _content.transform as RectTransform;
                var scrollRectTransform = _scrollRect.transform;
                var contentMaskTransform = _contentMaskTransform as RectTransform;

                // Content position minus target position, both in the scroll rect's local space.
                // For example, content at (0, 0) and target at (300, -200) gives (-300, 200).
                Vector2 finalPosition = scrollRectTransform.InverseTransformPoint(contentRect.position) -
                                        scrollRectTransform.InverseTransformPoint(targetRectTransform.position);
                
                // Compute bounds left and right limits
                var maskWidth = contentMaskTransform.rect.width;
                var maskHeight = contentMaskTransform.rect.height;
                
                var halfWidthMask = maskWidth/2;
                var halfHeightMask = maskHeight/2;

                // Half the mask is added on x and subtracted on y. With an 800×600 mask, (-300,
                // 200) becomes (100, -100).
                var finalX = finalPosition.x + halfWidthMask;
                var finalY = finalPosition.y - halfHeightMask;

                var minX = 0;
                var minY = 0;
                
                // Allowed range is x from -(content width - mask width) up to 0, and y from 0 up
                // to content height - mask height. Content of 2000×1500 in that mask gives x in
                // [-1200, 0] and y in [0, 900].
                var maxLimitWidth = -(contentRect.rect.width - maskWidth );
                var maxLimitHeight = contentRect.rect.height - maskHeight ;

                // Continuing the example, (100, -100) clamps to (0, 0). When content is narrower
                // than the mask, maxLimitWidth is positive and the later Max returns it; 600 wide
                // content in an 800 mask yields x = 200.
                finalX = Mathf.Min(minX, finalX); // Max value should be 0
                finalY = Mathf.Max(minY, finalY); // Min value should be 0
                
                finalX = Mathf.Max(maxLimitWidth, finalX);
                finalY = Mathf.Min(maxLimitHeight, finalY);
                
                var finalPos = new Vector2(finalX, finalY);
                
                // Inertia is turned off before the half-second move of anchoredPosition to
                // finalPos and is turned back on only in the completion handler.
                _scrollRect.inertia = false;
                
                Go.to(contentRect, 0.5f, new GoTweenConfig().vector2Prop("anchoredPosition", finalPos))
                    .setOnCompleteHandler(tween =>
                    {
                        _scrollRect.inertia = true;
                    });
            });
        }
        
        /// <summary>
        /// Signature of MatchesReload, carrying the saved matches that changed.
        /// </summary>
        public delegate void OnEventMatchesReload(List<TournamentMatchDaySaved> matchesToReload);


    }
}
