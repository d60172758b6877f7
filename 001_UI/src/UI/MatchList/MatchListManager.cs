/*
 * Extends PromotionManager to list every match of the saved current tournament stage. It keeps the
 * list scrolled to the first unplayed match, both on awake and after each table reload. Scrolling
 * happens only when the content rect is taller than the list's own rect, that is, when the list
 * overflows.
 */
using System.Collections.Generic;
using Core.Attributes;
using Saveable;
using Tournament;
using UI.Playoffs;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MatchList
{
    public class MatchListManager : PromotionManager
    {
        [SerializeField] private UI.Playoffs.MatchList _matchList;
        [SerializeField] private GameObject _content;

        protected override void OnAwake()
        {
            base.OnAwake();

            List<TournamentMatchDaySaved> matchesInSageToShow = TournamentManager.TournamentSaved.GetCurrentStage()
                .GetAllMatchesInStage();
                
            _matchList.Init(matchesInSageToShow, this, AssetBundleManager, GameTranslator);
            
            // Passes true only here; reloads pass false, letting the list tell the first scroll
            // apart from later ones.
            ScrollToFirstUnplayedMatch(true);
        }

        public void ScrollToFirstUnplayedMatch(bool fromInit)
        {
            // Compares heights, e.g. content 1200 against viewport 800 scrolls, while content 600
            // leaves the list where it is.
            if (_content.transform.GetComponent<RectTransform>().rect.height >
                _matchList.transform.GetComponent<RectTransform>().rect.height)
            {
                TournamentMatchDaySaved matchDayToScrollTo = TournamentManager.GetFirstUnplayedMatch(-1);
                _matchList.ScrollToFirstUnplayedMatch(matchDayToScrollTo, fromInit);
            }
        }

        public override void ReloadTableData(List<TournamentMatchDaySaved> matchesToReload)
        {
            base.ReloadTableData(matchesToReload);
            ScrollToFirstUnplayedMatch(false);
        }
    }
}
