/*
 * Scene rules for team selection. The class inherits all behaviour from DifficultySceneRules and
 * adds nothing of its own.
 */
using Ads;
using Analytics;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Core.Reflection;
using Rules;
using Saveable;
using Sounds;
using UI.Controls;
using static UI.Controls.TopBarViewModel;
using UI.Difficulty;
using UI.Popups;
using UnityEngine;

namespace UI.SelectTeam
{
    public class SelectTeamSceneRules : DifficultySceneRules
    {
    
    }
}
