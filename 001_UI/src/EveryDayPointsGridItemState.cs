using Core;
using Core.Attributes;
using Gameplay.Shop;
using Gameplay.World;
using Sounds;
using UI.Controls;
using UnityEngine.Events;
using UnityEngine.UI;

public enum EveryDayPointsGridItemState
{
    /// <summary>
    /// NONE means no state applied yet, so the first SetState always applies one.
    /// </summary>
    NONE, Active, Check, Completed
}
