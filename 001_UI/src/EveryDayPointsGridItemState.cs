/*
 * Look of a daily grid cell; Check is the pick-up look.
 */
using Core;
using Core.Attributes;
using Sounds;
using UI.Controls;
using UnityEngine.Events;
using UnityEngine.UI;

public enum EveryDayPointsGridItemState
{
    NONE, Active, Check, Completed
}
