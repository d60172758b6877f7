/*
 * Fills a scroll view with one item per tournament match day and tweens the content to a chosen
 * day. Init caches the viewport and creates the items in list order, and ScrollToDay relies on
 * that order by taking a match's index in the stored list as the index of its content child. Init
 * must run before any scroll call, since it sets the stored list and the viewport transform.
 */
using System.Collections;
using System.Collections.Generic;
using Resources.ResourcesManagement;
using Saveable;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Playoffs
{
    public class MatchList : MonoBehaviour
    {
        [SerializeField] private GameObject _matchListContent;
        [SerializeField] private GameObject _matchListItemPrefab;
        /// <summary>
        /// Serialized, but Init and ScrollToDay overwrite it with the viewport's live height, as
        /// ScrollToDay does _contentHeight with the content's height.
        /// </summary>
        [SerializeField] private float _scrollRectHeight;
        [SerializeField] private float _contentHeight;
        [SerializeField] private RectTransform _listTransform;
        [SerializeField] private ScrollRect _scrollRect;

        private RectTransform _scrollRectTransform;
        private PromotionManager _promotionManager;
        private List<TournamentMatchDaySaved> _matchesList;

        public void Init(List<TournamentMatchDaySaved> matches, PromotionManager promotionManager, AssetBundleManager assetBundleManager,
            GameTranslator gameTranslator)
        {
            _scrollRectTransform = _scrollRect.transform as RectTransform;
            _scrollRectHeight = _scrollRectTransform.rect.height;

            _promotionManager = promotionManager;

            SetData(matches, assetBundleManager, gameTranslator);
        }

        private void SetData(List<TournamentMatchDaySaved> matches, AssetBundleManager assetBundleManager, GameTranslator gameTranslator)
        {
            _matchesList = matches;

            int matchesCount = matches.Count;

            for (int i = 0; i < matchesCount; i++)
            {
                var itemData = matches[i];
                GameObject item = Instantiate(_matchListItemPrefab);
                // Passing false keeps the prefab's local placement relative to the new parent
                // instead of preserving its world position.
                item.transform.SetParent(_matchListContent.transform, false);

                MatchListItem scriptItem = item.GetComponent<MatchListItem>();

                scriptItem.Init(itemData, _promotionManager, gameTranslator, assetBundleManager);
            }
        }

        public void ScrollToDay(int matchId)
        {
            int dayFound = 0;
            
            // -1 means there is no next match, so the last day is targeted. An id missing from the
            // list makes Find return the default value, which IndexOf normally maps to -1, so the
            // check below stops there as it does for the first day.
            if (matchId == -1)
                dayFound = _matchesList.Count - 1;
            else
            {
                TournamentMatchDaySaved itemData = _matchesList.Find(m => m.MatchId == matchId);
                dayFound = _matchesList.IndexOf(itemData);                
            }

            //it already is in the beginning
            if (dayFound <= 0)
                return;

            RectTransform item = _matchListContent.transform.GetChild(dayFound) as RectTransform;
            // The item's vertical offset minus half its height; for example, anchoredPosition.y of
            // -300 and a height of 100 give 250.
            float positionFound = Mathf.Abs(item.anchoredPosition.y) - item.rect.height / 2f;

            if (positionFound < 0)
                return;

            //init Values
            _scrollRectHeight = _scrollRectTransform.rect.height;
            _contentHeight = _listTransform.rect.height;

            Vector2 targetPosition = _listTransform.anchoredPosition;
            float currentY = targetPosition.y;
            float targetY = positionFound;
            float destinyY = targetY - currentY;
            // Largest distance the content can scroll; for example, content 1000 high in a 400
            // viewport gives 600. A target within it moves by destinyY, so from currentY 0 a
            // target of 250 gives 250.
            float difference = _contentHeight - _scrollRectHeight;

            if (targetY > difference)
            {
                targetPosition.y = currentY < difference ? difference - currentY : currentY - difference;
            }
            else
            {
                targetPosition.y = destinyY;
            }

            // Inertia stays off during the 0.5 second tween so the scroll rect's own momentum does
            // not move the content, and the completion handler restores it.
            _scrollRect.inertia = false;

            Go.to(_listTransform, 0.5f, new GoTweenConfig().vector2Prop("anchoredPosition", targetPosition, true)).setOnCompleteHandler(c =>
            {
                _scrollRect.inertia = true;
            });
        }

        public void ScrollToFirstUnplayedMatch(TournamentMatchDaySaved nextMatchToPlaySaved, bool fromInit)
        {
            int matchId = nextMatchToPlaySaved?.MatchId ?? -1;

            if (fromInit)
            {
                // During setup the new items may not be laid out yet, so the scroll waits for the
                // end of the frame before reading their positions.
                StartCoroutine(ScrollToDayWaitForFrame(matchId));
                return;
            }

            ScrollToDay(matchId);
        }

        private IEnumerator ScrollToDayWaitForFrame(int matchId)
        {
            yield return new WaitForEndOfFrame();

            ScrollToDay(matchId);
        }
    }
}
