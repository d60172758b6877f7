/*
 * Builds a vertical list of match days, one MatchListItem per saved match in list order, and can
 * tween the list so that a chosen match comes into view. ScrollToDay takes the match's index in
 * vrcMatchesList as a child index of MatchListContent, so the children must be in the same order
 * as the list. ScrollToFirstUnplayedMatch waits for the end of the frame when called during setup,
 * so that layout has placed the rows before their positions are read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatchList : MonoBehaviour
{
    #region Public Attributes

    public GameObject MatchListContent = null;
    public GameObject MatchListItemPrefab = null;
    public float ScrollRectHeight = -1;
    public float ContentHeight = -1;
    public RectTransform ListTransform = null;
    public ScrollRect ScrollRect = null;

    #endregion
    #region Private Attributes
    private RectTransform vrcScrollRectTransform = null;
    private PromotionManager vrcManager = null;
    private List<TournamentMatchDaySaved> vrcMatchesList = null;
    #endregion
    public void Init(List<TournamentMatchDaySaved> vrpMatches, PromotionManager vrpManager)
    {
        // Caches the viewport transform; its height is read again at scroll time because layout
        // may change it.
        vrcScrollRectTransform = ScrollRect.transform as RectTransform;
        ScrollRectHeight = vrcScrollRectTransform.rect.height;

        vrcManager = vrpManager;

        SetData(vrpMatches);
    }

    private void SetData(List<TournamentMatchDaySaved> vrpMatches)
    {
        vrcMatchesList = vrpMatches;

        int vrlNbItems = vrpMatches.Count;
        for (int vrlIndex = 0; vrlIndex < vrlNbItems; vrlIndex++)
        {
            TournamentMatchDaySaved vrlMatch = vrpMatches[vrlIndex];
            GameObject vrlInstantiate = Instantiate(MatchListItemPrefab);
            vrlInstantiate.transform.SetParent(MatchListContent.transform, false);

            MatchListItem vrlItem = vrlInstantiate.GetComponent<MatchListItem>();

            vrlItem.Init(vrlMatch, vrcManager);
        }
    }

    public void ScrollToDay(int vrpMatchId)
    {
        int vrlIndexMatch = 0;


        // -1 means there is no next match, so the list scrolls to the last match.
        if (vrpMatchId == -1)
        {
            vrlIndexMatch = vrcMatchesList.Count - 1;
        }
        else
        {
            // If no match has that id, Find gives null, IndexOf returns -1, and the index check
            // below skips scrolling.
            TournamentMatchDaySaved vrlTMDS = vrcMatchesList.Find((vrlM) => vrlM.Pr_MatchId == vrpMatchId);
            vrlIndexMatch = vrcMatchesList.IndexOf(vrlTMDS);
        }

        // Index 0, the top row, and -1 both leave the list where it is.
        if (vrlIndexMatch > 0)
        {
            // get child transform
            Transform tm = MatchListContent.transform.GetChild(vrlIndexMatch);
            RectTransform vrlChild = tm as RectTransform;

            // Example: a row at y = -350 with height 100 gives 300. A negative result means the
            // row is already at the top, so nothing moves.
            float vrlScrollToWhere = Mathf.Abs(vrlChild.anchoredPosition.y) - vrlChild.rect.height / 2;

            if (vrlScrollToWhere < 0)
            {
                return;
            }

            ScrollRectHeight = vrcScrollRectTransform.rect.height;

            ContentHeight = ListTransform.rect.height;

            Vector2 vrlPosition = ListTransform.anchoredPosition;
            float vrlOldPositionSaveContent = vrlPosition.y;
            float vrlPositionDay = vrlScrollToWhere;

            float vrlDiffPosition = vrlPositionDay - vrlOldPositionSaveContent;
            // Largest scroll offset; for example, content 1000 high in a viewport 400 high gives
            // 600.
            float vrlMax = ContentHeight - ScrollRectHeight;

            // The tween below is relative, so vrlPosition.y is the distance to move. With old 100
            // and target 300 it is 200, landing at 300. A target past the maximum instead uses the
            // gap between the old position and the maximum, so old 100 and max 600 gives 500.
            if (vrlPositionDay > vrlMax)
            {
                vrlPosition.y = vrlOldPositionSaveContent < vrlMax
                    ? vrlMax - vrlOldPositionSaveContent : vrlOldPositionSaveContent - vrlMax;
            }
            else
            {
                vrlPosition.y = vrlDiffPosition;
            }

            // Inertia is off during the tween so leftover scroll velocity does not fight the
            // animation; the completion handler turns it back on.
            ScrollRect.inertia = false;

            Go.to(ListTransform, 0.5f,
                new GoTweenConfig().vector2Prop("anchoredPosition", vrlPosition, true))
                .setOnCompleteHandler((c) =>
                {
                    ScrollRect.inertia = true;
                });
        }

    }

    public void ScrollToFirstUnplayedMatch(TournamentMatchDaySaved vrpNextMatchToPlaySaved, bool fromInit)
    {
        // A null next match becomes -1, which ScrollToDay treats as the last match.
        int vrlIdToScrollTo = vrpNextMatchToPlaySaved == null ? -1 : vrpNextMatchToPlaySaved.Pr_MatchId;

        if (fromInit)
        {
            StartCoroutine(ScrollToDayWaitForFrame(vrlIdToScrollTo));
        }
        else
        {
            ScrollToDay(vrlIdToScrollTo);
        }
    }

    private IEnumerator ScrollToDayWaitForFrame(int vrpMatchId)
    {
        yield return new WaitForEndOfFrame();
        ScrollToDay(vrpMatchId);
    }
}
