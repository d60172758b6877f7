/*
 * Settings and formulas for one timed player action, chosen by StageType: serve, pass, strike or
 * defend. Min and max time come from base fields plus difficulty additions taken from
 * Pr_MatchDifficultyValues. For serve and strike, the min addition also grows with the team's star
 * strength. The best and worst helpers pick an end of the time or scale range by BestTimeIsMin or
 * BestScaleIsStarting. Pr_MatchDifficultyValues and Pr_StrengthInfo must be set before any getter
 * that reads them.
 */
using System;
using UnityEngine;

[Serializable]
public class TeamPassValues {
    public TeamStrengthInfo Pr_StrengthInfo { get; set; }

    public GameRulesMatchDifficultyValues Pr_MatchDifficultyValues { get; set; }

    /// <summary>
    /// Chooses the AI or the user constant for each difficulty addition.
    /// </summary>
    public bool IsForAI;

    public bool BestScaleIsStarting;

    //for users - predefined force, full player strength is used (for AI this is always true)
    public bool UserForceSecondFunction;

    /// <summary>
    /// Selects which group of difficulty constants the time getters read.
    /// </summary>
    public En_PlayStageType StageType = En_PlayStageType.Defend;

    //IMPORTANT - max time might be higher than defined here, because specifying ball and player strengths influence time
    public float StartingScale = .25f;

    public float EndingScale = 3f;

    public float MaxTimeOnAction = 1.7f;

    public float MinTimeOnAction = 0.5f;

    public bool BestTimeIsMin = true;


    public bool ShowCrosshair = true;

    //how mauch time does it takes for time to go from max to min
    public float TimeFromMaxToMin = 1f;

    public float ForcePercentStartSecondFunctionOn = 0.50f;
    public float ForceTimeValueStartSecondFunction = 0.5f;

    /// <summary>
    /// Returns the difficulty constant directly and ignores the TimeFromMaxToMin field.
    /// </summary>
    public float GetForceTimeFromMaxToMin() {
        return Pr_MatchDifficultyValues.FORCE_PROGRESS_TIME_FROM_MAX_TO_MIN;
    }

    /*USED FOR OTHER METHODS ONLY*/
    private float GetAddMaxTimeOnAction() {
        // Any stage other than serve, pass or strike falls to the defend constants.
        switch (StageType) {
            case En_PlayStageType.Serve:
                return IsForAI ? Pr_MatchDifficultyValues.MAX_AI_SERVE_ACTION_TIME_ADD : Pr_MatchDifficultyValues.MAX_SERVE_ACTION_TIME_ADD;
            case En_PlayStageType.Pass:
                return IsForAI ? Pr_MatchDifficultyValues.MAX_AI_PASS_ACTION_TIME_ADD : Pr_MatchDifficultyValues.MAX_PASS_ACTION_TIME_ADD;
            case En_PlayStageType.Strike:
                return IsForAI ? Pr_MatchDifficultyValues.MAX_AI_STRIKE_ACTION_TIME_ADD : Pr_MatchDifficultyValues.MAX_STRIKE_ACTION_TIME_ADD;
            default:
                return IsForAI ? Pr_MatchDifficultyValues.MAX_AI_DEFEND_ACTION_TIME_ADD : Pr_MatchDifficultyValues.MAX_DEFEND_ACTION_TIME_ADD;
        }
    }

    /*USED FOR OTHER METHODS ONLY*/
    private float GetAddMinTimeOnAction() {
        // Only serve and strike set a strength and a modifier, so pass and defend add a flat time
        // only. Example: strike with Pr_Attack 4 and modifier m gives liStrength 3 and a result of
        // add + 3m. Strength 0 or 1 adds nothing, because of the Max clamp.
        var liAddTime = 0f;
        var liStrength = 0;
        float lrpStarDifference = 0;
        switch (StageType) {
            case En_PlayStageType.Serve: {
                    liAddTime = IsForAI ? Pr_MatchDifficultyValues.MIN_AI_SERVE_ACTION_TIME_ADD : Pr_MatchDifficultyValues.MIN_SERVE_ACTION_TIME_ADD;

                    liStrength = Pr_StrengthInfo.Pr_Serve;
                    lrpStarDifference = Pr_MatchDifficultyValues.STAR_SERVE_MODIFICATOR;
                    break;
                }
            case En_PlayStageType.Pass: {
                    liAddTime = IsForAI ? Pr_MatchDifficultyValues.MIN_AI_PASS_ACTION_TIME_ADD : Pr_MatchDifficultyValues.MIN_PASS_ACTION_TIME_ADD;
                    break;
                }
            case En_PlayStageType.Strike: {
                    liAddTime = IsForAI ? Pr_MatchDifficultyValues.MIN_AI_STRIKE_ACTION_TIME_ADD : Pr_MatchDifficultyValues.MIN_STRIKE_ACTION_TIME_ADD;


                    liStrength = Pr_StrengthInfo.Pr_Attack;

                    lrpStarDifference = Pr_MatchDifficultyValues.STAR_ATTACK_MODIFICATOR;
                    break;
                }
            default: {
                    liAddTime = IsForAI ? Pr_MatchDifficultyValues.MIN_AI_DEFEND_ACTION_TIME_ADD : Pr_MatchDifficultyValues.MIN_DEFEND_ACTION_TIME_ADD;
                    break;
                }
        }

        //strength minus 1 because +1 is real default (1-5 is real strength, but 0-4 is calculated value)
        liStrength = Mathf.Max(0, liStrength - 1);
        //strength values decreases with higher strength


        return liAddTime + lrpStarDifference * liStrength;
    }

    /// <summary>
    /// Example: MinTimeOnAction 0.5 plus an addition of 0.2 gives 0.7.
    /// </summary>
    public float GetMinTimeOnAction() {
        var lrpAddMinTime = GetAddMinTimeOnAction();
        var lrpMinTime = MinTimeOnAction + lrpAddMinTime;
        return lrpMinTime;
    }

    public float GetMaxTimeOnAction() {
        var lrpMaxTime = MaxTimeOnAction + GetAddMaxTimeOnAction();
        return lrpMaxTime;
    }

    /// <summary>
    /// Best and worst always take opposite ends. With BestTimeIsMin true, best is the min time.
    /// </summary>
    public float GetBestTimeValue() {
        return BestTimeIsMin ? GetMinTimeOnAction() : GetMaxTimeOnAction();
    }

    public float GetWorstTimeValue() {
        return BestTimeIsMin ? GetMaxTimeOnAction() : GetMinTimeOnAction();
    }

    //useful when time is displayed and we want to show only counting DOWN
    public float GetLongestTimeValue() {
        return Mathf.Max(GetMaxTimeOnAction(), GetMinTimeOnAction());
    }

    public float GetShortestTimeValue() {
        return Mathf.Min(GetMinTimeOnAction(), GetMaxTimeOnAction());
    }

    /// <summary>
    /// After the clamp, this computes (time - to) / (from - to): 1 at from and 0 at to. Example:
    /// from 2, to 0.5, time 1.25 gives 0.75 / 1.5 = 0.5.
    /// </summary>
    public float GetTimePercent(float vrpTime, float vrpFromTime, float vrpToTime) {
        //x value must be between y1 and y2
        vrpTime = Mathf.Clamp(vrpTime, vrpFromTime, vrpToTime);

        //y2,x2 and y1,x1 are addapted - they are reversed because we want to find % action left
        //from and to are kept this way for easier understanding 

        var lrpVectorA_slope = 1 / (vrpFromTime - vrpToTime);
        var lrpVectorA_yIntercept = vrpTime * lrpVectorA_slope - vrpToTime * lrpVectorA_slope;
        return lrpVectorA_yIntercept;
    }

    /// <summary>
    /// BestScaleIsStarting picks the starting scale as best, and the ending scale becomes worst.
    /// </summary>
    public float GetBestScale() {
        if (BestScaleIsStarting) {
            return GetStartingScale();
        }

        return GetEndingScale();
    }

    public float GetWorstScale() {
        if (BestScaleIsStarting) {
            return GetEndingScale();
        }

        return GetStartingScale();
    }

    public float GetEndingScale() {
        return EndingScale;
    }

    public float GetStartingScale() {
        return StartingScale;
    }

    /// <summary>
    /// Speed rises with Pr_Attack, not a pass stat. Example: attack 3 adds 2 times the star
    /// modifier to the one-star base. Attack 0 or 1 adds nothing.
    /// </summary>
    public float GetPassMinSpeedMetersPerSecond() {
        var lrpToReturn = Pr_MatchDifficultyValues.MIN_PASS_SPEED_METERS_PER_SECOND_ONE_STAR;
        var liPassStrengthMod = Mathf.Max(Pr_StrengthInfo.Pr_Attack - 1, 0);
        var lrpStarPassSpeed = Pr_MatchDifficultyValues.PASS_SPEED_METERS_PER_SECOND_STAR_MODIFICATOR;

        return lrpToReturn + liPassStrengthMod * lrpStarPassSpeed;
    }

    /// <summary>
    /// Uses the same strength term as the min speed, so min and max differ only by their one-star
    /// bases.
    /// </summary>
    public float GetPassMaxSpeedMetersPerSecond() {
        var lrpToReturn = Pr_MatchDifficultyValues.MAX_PASS_SPEED_METERS_PER_SECOND_ONE_STAR;
        var liPassStrengthMod = Mathf.Max(Pr_StrengthInfo.Pr_Attack - 1, 0);
        var lrpStarPassSpeed = Pr_MatchDifficultyValues.PASS_SPEED_METERS_PER_SECOND_STAR_MODIFICATOR;

        return lrpToReturn + liPassStrengthMod * lrpStarPassSpeed;
    }

    /// <summary>
    /// Only AI teams get a stage addition, and a user team returns TimeFromMaxToMin alone. A stage
    /// not listed adds 0.
    /// </summary>
    public float GetTimeFromMaxToMin() {
        var lrpAddTime = 0f;
        if (IsForAI) {
            switch (StageType) {
                case En_PlayStageType.Defend:
                    lrpAddTime = Pr_MatchDifficultyValues.AI_DEFEND_TIME_FROM_MIN_TO_MAX_ADD_VALUE;
                    break;
                case En_PlayStageType.Pass:
                    lrpAddTime = Pr_MatchDifficultyValues.AI_PASS_TIME_FROM_MIN_TO_MAX_ADD_VALUE;
                    break;
                case En_PlayStageType.Strike:
                    lrpAddTime = Pr_MatchDifficultyValues.AI_STRIKE_TIME_FROM_MIN_TO_MAX_ADD_VALUE;
                    break;
                case En_PlayStageType.Serve:
                    lrpAddTime = Pr_MatchDifficultyValues.AI_SERV_TIME_FROM_MIN_TO_MAX_ADD_VALUE;
                    break;
            }
        }

        return TimeFromMaxToMin + lrpAddTime;
    }
}
