/*
 * Declares no members of its own, so it behaves exactly like Difficulty.DifficultySceneRules.
 */
using Core;
using Core.Attributes;
using UI.Popups;
using UnityEngine;

namespace UI.MatchLength
{
    public class MatchLengthSceneRules : Difficulty.DifficultySceneRules
    {
    }
}
