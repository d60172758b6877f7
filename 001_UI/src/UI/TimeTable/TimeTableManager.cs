/*
 * Builds and scrolls the match timetable for the tournament's current stage. Init must run first:
 * it caches the viewport height, takes the stage's matches sorted by date and match id, and walks
 * that list creating one day row per date, or per date and group when the stage has groups. The
 * number of matches placed in each row is kept in _matchesPerDay, which ScrollToDay later uses to
 * turn a match's list index into the child index of its row. ReloadTableData forwards updated
 * saved matches through MatchesReload to the match rows that subscribed.
 */
using System.Collections.Generic;
using Core;
using Core.Attributes;
using Saveable;
using Tournament;
using UnityEngine;
using UnityEngine.UI;

namespace UI.TimeTable
{
    public class TimeTableManager : CoreBehaviour
    {
        [SerializeField]
        private GameObject _dayRowPrefab;

        [SerializeField]
        private GameObject _tableContent;
        /// <summary>
        /// _scrollRectHeight and _contentHeight are overwritten from the live rect sizes in Init
        /// and ScrollToDay, so values set in the inspector do not last.
        /// </summary>
        [SerializeField]
        public float _scrollRectHeight;
        [SerializeField]
        public float _contentHeight;

        [SerializeField]
        public RectTransform TableTransform;

        [SerializeField]
        public ScrollRect _scrollRect;

        [SerializeField]
        public TimeTableColorSet ColorSet;

        [CoreInject]
        public TournamentManager TournamentManager;

        [CoreInject]
        public TeamsDataManager TeamsDataManager;

        [CoreInject]
        public Resources.ResourcesManagement.AssetBundleManager AssetBundleManager;

        [CoreInject]
        public GameTranslator GameTranslator;

        private RectTransform _scrollRectTransform;
        private List<TournamentMatchDay> _allMatches;

        public delegate void OnEventMatchesReload(List<TournamentMatchDaySaved> matchesToReload);
        public event OnEventMatchesReload MatchesReload;
        /// <summary>
        /// One entry per day row, in the same order as the rows are added under _tableContent.
        /// </summary>
        List<int> _matchesPerDay = new List<int>();
        public void Init()
        {
            _scrollRectTransform = _scrollRect.transform as RectTransform;
            _scrollRectHeight = _scrollRectTransform.rect.height;

            InitMatchesList();
            InitTableRow();
        }

        private void InitMatchesList()
        {
            TournamentStageSaved tournamentSavedStage = TournamentManager.TournamentSaved.GetCurrentStage();
            TournamentStage tournamentStage = TournamentManager.TournamentData.GetStageById(tournamentSavedStage.StageId);

            _allMatches = tournamentStage.MatchesSortedByDateAndMatchId;
        }

        private void InitTableRow()
        {
            TournamentStageSaved tournamentSavedStage = TournamentManager.TournamentSaved.GetCurrentStage();
            TournamentStage tournamentStage = TournamentManager.TournamentData.GetStageById(tournamentSavedStage.StageId);
            int tournamentTeamId = TournamentManager.CompetitionInfo.PlayerTeamId;
            TournamentGroupSaved group = null;

            // Each pass handles a whole day: the next matchCounter entries starting at i go to one
            // row, and i then skips past them. The code therefore relies on a day's matches
            // (within one group) lying next to each other in the sorted list. For example, counts
            // 3 and 2 give rows from indices 0–2 and 3–4.
            for (int i = 0; i < _allMatches.Count; i++)
            {
                TournamentMatchDay match = _allMatches[i];
                var matchSaved = tournamentSavedStage.GetMatchById(match.MatchId);

                group = null;
                int matchCounter = 0;
                GameObject tableRow = Instantiate(_dayRowPrefab);
                tableRow.transform.SetParent(_tableContent.transform, false);
                
                if (tournamentStage.ContainsGroups)
                {
                    group = tournamentSavedStage.GetGroupContainsMatch(match.MatchId);
                    matchCounter = tournamentStage.GetMatchCountOnDay(match.Date, group.GroupId);
                }
                else
                {
                    matchCounter = tournamentStage.GetMatchCountOnDay(match.Date, -1);
                }

                var matches = _allMatches.GetRange(i, matchCounter);
                var tableRowManager = tableRow.GetComponent<TimeTableDayRowManager>();
                tableRowManager.Init(matches, group, match.Date, this);

                i += matchCounter - 1;
                _matchesPerDay.Add(matchCounter);
            }

            // Makes the layout compute row sizes and positions now; ScrollToDay reads them from
            // the child rects.
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(_tableContent.transform as RectTransform);
        }

        public void ReloadTableData(List<TournamentMatchDaySaved> matchesToReload)
        {
            MatchesReload?.Invoke(matchesToReload);
        }

        public void ScrollToDay(int matchId)
        {
            var contentTransform = _tableContent.transform as RectTransform;
            float contentPosY = contentTransform.rect.height;
            float scrollRectPosY = (_scrollRect.transform as RectTransform).rect.height;

            // Nothing to scroll when the content fits inside the viewport.
            if(contentPosY <= scrollRectPosY)
            {
                return;
            }

            int matchIndex = 0;
            if(matchId == -1) // Indeks ostatniego meczu
            {
                matchIndex = _allMatches.Count-1;
            }
            else
            {
                // An unknown id makes Find return null and IndexOf -1; that case and index 0, the
                // first match, both skip the scroll below.
                TournamentMatchDay match = _allMatches.Find(m => m.MatchId == matchId);
                matchIndex = _allMatches.IndexOf(match);
            }

            if (matchIndex > 0)
            {
                // The day index is used directly as the child index, which holds while the day
                // rows are the only children of _tableContent, in creation order.
                int dayPositionOnTable = FindDayPositionByMatch(matchIndex);
                if (dayPositionOnTable == -1)
                    return;
                RectTransform childRectTransform = _tableContent.transform.GetChild(dayPositionOnTable) as RectTransform;
                    
                float heightChild = childRectTransform.rect.height / 2;

                // Treats the child's anchored y as a distance down the content and subtracts half
                // its height; a negative result stops the scroll.
                float childPosY = Mathf.Abs(childRectTransform.anchoredPosition.y) - heightChild;

                if(childPosY < 0)
                {
                    return;
                }

                _scrollRectHeight = _scrollRectTransform.rect.height;
                _contentHeight = TableTransform.rect.height;

                Vector2 newAnchoredPosition = TableTransform.anchoredPosition;
                var start = newAnchoredPosition.y;
                
                var end =  childPosY;
                float moveLength = end - start;
                // max is the furthest the content can move. Example: content 2000 and viewport 500
                // give max 1500. With start 0, a target of 1800 becomes 1500, while a target of
                // 600 gives 600 - 0 = 600.
                var max = _contentHeight - _scrollRectHeight;
                if (end >max)
                {
                    newAnchoredPosition.y = start < max ? max - start: start - max;
                }
                else
                {
                    newAnchoredPosition.y = moveLength;
                }

                // Inertia is off during the half-second tween of anchoredPosition and is turned
                // back on in its completion handler.
                _scrollRect.inertia = false;

                Go.to(TableTransform, 0.5f, new GoTweenConfig().vector2Prop("anchoredPosition", newAnchoredPosition, true)).setOnCompleteHandler(c=> { _scrollRect.inertia = true; });

            }           
        }
          

        /// <summary>
        /// Adds up the per-day counts until they pass the match index. Example: counts [3, 2, 4]
        /// and index 4 give 3 after day 0, then 5 &gt; 4 at day 1, so 1 is returned; an index
        /// beyond the total returns -1.
        /// </summary>
        private int FindDayPositionByMatch(int matchPositionOnList)
        {
            int counter = 0;
            int manyDays = _matchesPerDay.Count;
            for (int i = 0; i < manyDays; i++)
            {
                if((counter + _matchesPerDay[i]) > matchPositionOnList)
                {
                    return i;
                }

                counter += _matchesPerDay[i];
            }
            
            return -1;
        }
    }
}
