using UnityEngine;

/// <summary>
/// Zarządza prezentacją dni premiowych.
/// </summary>
public class EveryDayPointsGridManager : MonoBehaviour
{
    public EveryDayPointsGridItem[] Items;

    private EveryDayPointsSceneManager vrcManager;

    /// <summary>
    /// Inicjalizacja.
    /// </summary>
    /// <param name="vrpManager"></param>
    public void Init(EveryDayPointsSceneManager vrpManager)
    {
        this.vrcManager = vrpManager;

        this.InitDays();
    }

    /// <summary>
    /// Inicjalizuje dni.
    /// </summary>
    private void InitDays()
    {
        this.ReloadAllDays();
    }

    /// <summary>
    /// Przeładowuje wszystkie dni.
    /// </summary>
    public void ReloadAllDays()
    {
        foreach (var tmpItem in this.Items)
        {
            tmpItem.Init(this.vrcManager);
     
        }   
    }

    /// <summary>
    /// Przeładowuje dzień.
    /// </summary>
    public void ReloadDay(int vrpDay)
    {
        int tmpNewDay = vrpDay - 1;

        // Days are 1-based and Items is 0-based, so day 1 maps to Items[0]; a day outside
        // 1..Items.Length throws.
        EveryDayPointsGridItem tmpItem = this.Items[tmpNewDay];

        tmpItem.SetState();
    }
}
