using Core;
using UnityEngine;

/// <summary>
/// The statistics panel opened from the in-game pause menu.
/// </summary>
public class StatsInGameManager : CoreBehaviour
{
    [SerializeField] private GameObject _statsPanel;

    public void Show()
    {
        _statsPanel.SetActive(true);
    }
}
