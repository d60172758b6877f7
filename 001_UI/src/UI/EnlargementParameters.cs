/*
 * Serializable entry for one size, font or margin change: which property to set, its value, and
 * the safe-area, canvas-scaler and tournament conditions that must hold before ItemEnlarger
 * applies it.
 */
using System;
using Rules;
using Tournament;
using UnityEngine;

namespace UI
{
    [Serializable]
    public class EnlargementParameters
    {
        public TournamentPhase TournamentPhase;
        public CompetitionType CompetitionType;
        public CanvasScalerType CanvasScalerType;
        public EnlargementLayoutElement EnlargementParameter;
        public ValueCombination ValueCombination;
        /// <summary>
        /// The default of -1 marks an unset entry, and ItemEnlarger skips any entry still holding
        /// exactly -1.
        /// </summary>
        public float EnlargementValue = -1;
        public bool IsTournamentDependent;
        public bool IsScaleDependent;
        public bool OnlyWhenSafeAreaLayout;
    }
}
