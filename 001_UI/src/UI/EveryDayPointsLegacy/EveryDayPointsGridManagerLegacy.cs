using UnityEngine;

// ReSharper disable once CheckNamespace
namespace UI.EveryDayPointsLegacy
{
    /// <summary>
    /// Class responsible for displaying the days grid.
    /// </summary>
    public class EveryDayPointsGridManagerLegacy : MonoBehaviour
    {
        /// <summary>
        /// Indexed by day minus 1, so element 0 is day 1.
        /// </summary>
        public EveryDayPointsGridItemLegacy[] Items;
        EveryDayPointsSceneManagerLegacy _everyDayPointsSceneManagerLegacy;

        /// <summary>
        /// Legacy.
        /// </summary>
        public void Init(EveryDayPointsSceneManagerLegacy manager)
        {
            _everyDayPointsSceneManagerLegacy = manager;
            InitDays();
        }

        /// <summary>
        /// Init all days.
        /// </summary>
        private void InitDays()
        {
            ReloadAllDays();
        }

        public void ReloadAllDays()
        {
            foreach (EveryDayPointsGridItemLegacy gridItem in Items)
            {
                gridItem.Init(_everyDayPointsSceneManagerLegacy);
            }
        }

        /// <summary>
        /// Reload only the given day.
        /// </summary>
        public void ReloadDay(int vrpDay)
        {
            // Days are 1-based; a day outside 1 to Items.Length throws.
            var itemIndex = vrpDay - 1;
            Items[itemIndex].SetState();
        }
    }
}
