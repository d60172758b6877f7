/*
 * Tuning values for one contender stage: crosshair scale range, minimum and maximum action times,
 * force settings, the accuracy ramp time and team strength. Methods derive difficulty-adjusted
 * values from these. Both action times get an offset chosen by difficulty and stage. The minimum
 * also drops with Serve or Attack strength for the Serve and Strike stages. BestTimeValue and
 * WorstTimeValue swap the two times according to BestTimeIsMin, while the longest and shortest
 * helpers compare the values directly. The copy constructor copies every field and builds a new
 * TeamStrength from the source.
 */
using Saveable;
using System;
using System.Linq;
using TeamsAndContenders.Single;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    [Serializable]
    public class TeamPassValues
    {
        /// <summary>
        /// Picks the per-stage offsets. Defend has no case of its own in the time helpers, so it
        /// falls to their default results.
        /// </summary>
        public ContenderStageType StageType = ContenderStageType.Defend;
        /// <summary>
        /// Serve and Attack levels above 1 shorten the minimum action time, and Attack raises both
        /// pass speeds.
        /// </summary>
        public TeamStrength Strength;
        /// <summary>
        /// Copied by the copy constructor, but the shown methods take the difficulty as a parameter
        /// instead.
        /// </summary>
        public DifficultyLevel MatchDifficultyValues { get; set; }

        /// <summary>
        /// BestScale returns this value or EndingScale, depending on BestScaleIsStarting.
        /// </summary>
        [SerializeField]
        public float StartingScale = 0.25f;

        [SerializeField]
        public float EndingScale = 3;


        /// <summary>
        /// Base value; GetMaxTimeOnAction adds a difficulty and stage offset to it.
        /// </summary>
        [SerializeField]
        public float MaxTimeOnAction = 1.7f;


        /// <summary>
        /// Base value; GetMinTimeOnAction adds an offset that also depends on strength.
        /// </summary>
        [SerializeField]
        public float MinTimeOnAction = 0.5f;

        [SerializeField]
        public bool BestScaleIsStarting = false;

        [SerializeField]
        public bool BestTimeIsMin = true;

        /// <summary>
        /// Base ramp time. For AI only, GetTimeFromMaxToMin adds 1 or 2 seconds on the easier
        /// levels.
        /// </summary>
        [SerializeField]
        public float TimeFromMaxToMin = 1;

        /// <summary>
        /// Passed unchanged into the crosshair force data, together with UserForceSecondFunction.
        /// </summary>
        [SerializeField]
        public float ForcePercentStartSecondFunctionOn = 0.5f;
        [SerializeField]
        public float ForceTimeValueStartSecondFunction = 0.5f;

        public bool UserForceSecondFunction = false;


        public bool IsForAI = false;
        
        public TeamPassValues()
        {
        }

        public TeamPassValues(TeamPassValues vrpCopy)
        {
            // The source's Strength goes through the TeamStrength constructor, and all other
            // fields are assigned directly. A null source throws here.
            Strength = new TeamStrength(vrpCopy.Strength);
            MatchDifficultyValues = vrpCopy.MatchDifficultyValues;
            StageType = vrpCopy.StageType;
            IsForAI = vrpCopy.IsForAI;
            StartingScale = vrpCopy.StartingScale;
            EndingScale = vrpCopy.EndingScale;
            MaxTimeOnAction = vrpCopy.MaxTimeOnAction;
            MinTimeOnAction = vrpCopy.MinTimeOnAction;
            BestScaleIsStarting = vrpCopy.BestScaleIsStarting;
            BestTimeIsMin = vrpCopy.BestTimeIsMin;
            TimeFromMaxToMin = vrpCopy.TimeFromMaxToMin;
            ForcePercentStartSecondFunctionOn = vrpCopy.ForcePercentStartSecondFunctionOn;
            ForceTimeValueStartSecondFunction = vrpCopy.ForceTimeValueStartSecondFunction;
            UserForceSecondFunction = vrpCopy.UserForceSecondFunction;
        }

        public float ForceTimeFromMaxToMin(DifficultyLevel difficultyLevel)
        {

            // Depends only on the level: EASY 0.8, NORMAL 0.65, and any other level 0.5.
            // StageType, IsForAI and the TimeFromMaxToMin field are not used.
            switch (difficultyLevel)
            {
                case DifficultyLevel.EASY: return 0.8f;
                case DifficultyLevel.NORMAL: return 0.65f;
                default: return 0.5f;
            }

        }

        

        private float GetAddMaxTimeOnAction(DifficultyLevel difficultyLevel)
        {
            // EASY adds 0.5 for Pass and for stages without a case, and 0 for Serve and Strike.
            // NORMAL adds 0 everywhere. HARD subtracts 0.5 for Pass and uncased stages. Any other
            // level adds 0. Both IsForAI branches give the same value. Example: HARD Pass turns
            // 1.7 into 1.2.
            switch (difficultyLevel)
            {
                case DifficultyLevel.EASY:
                    {
                        switch (StageType)
                        {
                            case ContenderStageType.Serve:
                                return IsForAI ? 0 : 0;
                            case ContenderStageType.Pass:
                                return IsForAI ? 0 : 0.5f;
                            case ContenderStageType.Strike:
                                return IsForAI ? 0 : 0;
                        }

                        return IsForAI ? 0.5f : 0.5f;
                    }

                case DifficultyLevel.NORMAL:
                    {
                        switch (StageType)
                        {
                            case ContenderStageType.Serve:
                                return IsForAI ? 0 : 0;
                            case ContenderStageType.Pass:
                                return IsForAI ? 0 : 0;
                            case ContenderStageType.Strike:
                                return IsForAI ? 0 : 0;
                        }

                        return IsForAI ? 0 : 0;
                    }

                case DifficultyLevel.HARD:
                    {
                        switch (StageType)
                        {
                            case ContenderStageType.Serve:
                                return IsForAI ? 0 : 0;
                            case ContenderStageType.Pass:
                                return IsForAI ? -0.5f : -0.5f;
                            case ContenderStageType.Strike:
                                return IsForAI ? 0 : 0;
                        }
                        return IsForAI ? -0.5f: -0.5f;
                    }
            }

            return 0;
        }

        private float GetAddMinTimeOnAction(DifficultyLevel difficultyLevel)
        {
            float add;
            // Stays 0 for Pass and uncased stages, so only Serve and Strike get the strength
            // reduction.
            var strength = 0;
            float oneLevelDifferenceForAddAgain = 0;

            // EASY adds 0.5 and the default branch, which covers HARD and any other level,
            // subtracts 0.5 for Pass and uncased stages. Serve and Strike start at 0 on every
            // level.
            switch (difficultyLevel)
            {
                case DifficultyLevel.EASY:
                {
                    switch (StageType)
                    {
                        case ContenderStageType.Serve:
                            add = IsForAI ? 0 : 0;
                            strength = Strength.Serve;
                            oneLevelDifferenceForAddAgain = -0.04f;
                            break;
                        case ContenderStageType.Pass:
                            add = IsForAI ? 0.5f : 0.5f;
                            break;
                        case ContenderStageType.Strike:
                            add = IsForAI ? 0 : 0;
                            strength = Strength.Attack;
                            oneLevelDifferenceForAddAgain = -0.04f;
                            break;
                        default:
                            add = IsForAI ? 0.5f : 0.5f;
                            break;
                    }

                    break;
                }

                case DifficultyLevel.NORMAL:
                {
                    switch (StageType)
                    {
                        case ContenderStageType.Serve:
                            add = IsForAI ? 0 : 0;
                            strength = Strength.Serve;
                            oneLevelDifferenceForAddAgain = -0.04f;
                            break;
                        case ContenderStageType.Pass:
                            add = IsForAI ? 0 : 0;
                            break;
                        case ContenderStageType.Strike:
                            add = IsForAI ? 0 : 0;
                            strength = Strength.Attack;
                            oneLevelDifferenceForAddAgain = -0.04f;
                            break;
                        default:
                            add = IsForAI ? 0 : 0;
                            break;
                    }

                    break;
                }
                default:
                {
                    switch (StageType)
                    {
                        case ContenderStageType.Serve:
                            add =  IsForAI ? 0 : 0;
                            strength = Strength.Serve;
                            oneLevelDifferenceForAddAgain = -0.04f;
                            break;
                        case ContenderStageType.Pass:
                            add =  IsForAI ? -0.5f : -0.5f;
                            break;
                        case ContenderStageType.Strike:
                            add = IsForAI ? 0 : 0;
                            strength = Strength.Attack;
                            oneLevelDifferenceForAddAgain = -0.04f;
                            break;
                        default:
                            add =  IsForAI ? -0.5f : -0.5f;
                            break;
                    }
                    break;
                }
            }

            // Levels 0 and 1 give no reduction, and negative levels are clamped to 0.
            strength = Mathf.Max(0, strength - 1);

            // Example: EASY Strike with Attack 5 gives 0 + (-0.04 × 4) = -0.16, so the default
            // minimum of 0.5 becomes 0.34.
            return add + oneLevelDifferenceForAddAgain * strength;
        }

        public float GetMinTimeOnAction(DifficultyLevel difficultyLevel)
        {
            return MinTimeOnAction + GetAddMinTimeOnAction(difficultyLevel);
        }

        public float GetMaxTimeOnAction(DifficultyLevel difficultyLevel)
        {
            return MaxTimeOnAction + GetAddMaxTimeOnAction(difficultyLevel);
        }

        /// <summary>
        /// With BestTimeIsMin the best value is the MinTimeOnAction with its difficulty shift,
        /// like the worst value.
        /// </summary>
        public float BestTimeValue(DifficultyLevel difficultyLevel)
        {
            // With BestTimeIsMin false the adjusted maximum is best and the adjusted minimum is
            // worst; WorstTimeValue mirrors this choice.
            if (BestTimeIsMin == false)
            {
                return GetMaxTimeOnAction(difficultyLevel);
            }
            return GetMinTimeOnAction(difficultyLevel);
        }

        public float WorstTimeValue(DifficultyLevel difficultyLevel)
        {
            if (BestTimeIsMin == false)
            {
                return GetMinTimeOnAction(difficultyLevel);
            }
            return GetMaxTimeOnAction(difficultyLevel);
        }

        public float LongestTimeValue(DifficultyLevel difficultyLevel)
        {
            // Compares the adjusted values themselves, so the result stays correct even when
            // offsets make the minimum exceed the maximum.
            return Mathf.Max(GetMaxTimeOnAction(difficultyLevel), GetMinTimeOnAction(difficultyLevel));
        }

        public float GetShortestTimeValue(DifficultyLevel difficultyLevel)
        {
            return Math.Min(GetMinTimeOnAction(difficultyLevel), GetMaxTimeOnAction(difficultyLevel));
        }

        public float BestScale
        {
            get
            {
                // By default BestScaleIsStarting is false, so EndingScale (3) is returned.
                if (BestScaleIsStarting == false)
                {
                    return EndingScale;
                }
                return StartingScale;
            }
        }

        

        public float GetPassMinSpeedMetersPerSecond()
        {
            // Each Attack level above 1 adds 0.4 m/s. Attack 3 gives 4.8 here and 9.8 for the
            // maximum, whatever the StageType.
            return 4f + Mathf.Max(Strength.Attack - 1, 0) * 0.4f;
        }

        public float GetPassMaxSpeedMetersPerSecond()
        {
            return 9f + Mathf.Max(Strength.Attack - 1, 0) * 0.4f;
        }

        public float GetTimeFromMaxToMin(DifficultyLevel difficultyLevel)
        {
            // A human player always gets the plain TimeFromMaxToMin. An AI gets +2 on EASY and +1
            // on NORMAL for Pass and Strike, and +0 otherwise. Example: 1 becomes 3 for an AI on
            // EASY Strike.
            if (IsForAI)
            {
                switch (difficultyLevel)
                {
                    case DifficultyLevel.EASY:
                    {
                        switch (StageType)
                        {
                            case ContenderStageType.Defend:
                                return TimeFromMaxToMin + 0;
                            case ContenderStageType.Pass:
                                return TimeFromMaxToMin + 2;
                            case ContenderStageType.Strike:
                                return TimeFromMaxToMin + 2;
                            case ContenderStageType.Serve:
                                return TimeFromMaxToMin + 0;
                        }

                        // Stages without a case leave the switch and get the base value from the
                        // final return.
                        break;
                    }
                    case DifficultyLevel.NORMAL:
                    {
                        switch (StageType)
                        {
                            case ContenderStageType.Defend:
                                return TimeFromMaxToMin + 0;
                            case ContenderStageType.Pass:
                                return TimeFromMaxToMin + 1;
                            case ContenderStageType.Strike:
                                return TimeFromMaxToMin + 1;
                            case ContenderStageType.Serve:
                                return TimeFromMaxToMin + 0;
                        }

                        break;
                    }
                    default:
                    {
                        switch (StageType)
                        {
                            case ContenderStageType.Defend:
                                return TimeFromMaxToMin + 0;
                            case ContenderStageType.Pass:
                                return TimeFromMaxToMin + 0;
                            case ContenderStageType.Strike:
                                return TimeFromMaxToMin + 0;
                            case ContenderStageType.Serve:
                                return TimeFromMaxToMin + 0;
                        }

                        break;
                    }
                }
            }

            return TimeFromMaxToMin;
        }
    }
}
