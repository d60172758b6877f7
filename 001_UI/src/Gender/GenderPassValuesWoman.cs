/*
 * Supplies the women's tuning values as fixed literals, built fresh on every call with no shared
 * state. Each AI getter repeats its player getter except for IsForAI. Defend and pass match
 * GenderPassValuesMan exactly. The differences are slower movement, a lower strike speed cap, a
 * longer pause between actions, a scale of 6 in serve and strike, and shifted serve and strike
 * time windows. The player change speed of 7.6 is the same for both genders.
 */
using Legacy.TeamsAndContenders;

namespace Gender
{
    public class GenderPassValuesWoman : GenderPassValuesBase
    {
        /// <summary>
        /// Block (2) and normal (3) are each 0.8 below the men's values. The player change speed
        /// stays at 7.6, which makes it about 2.5 times the normal speed here instead of twice.
        /// </summary>
        public override float GetPlayerSpeedBlock()
        {
            return 2f;
        }

        public override float GetPlayerSpeedNormal()
        {
            return 3f;
        }

        public override float GetPlayerSpeedPlayerChange()
        {
            return 7.6f;
        }

        /// <summary>
        /// Strike speeds run 10 to 30 for both player and AI. Only the upper bound is lower than
        /// the men's 35.
        /// </summary>
        public override float GetStrikeMaxSpeed()
        {
            return 30;
        }

        public override float GetStrikeMaxSpeedAi()
        {
            return 30;
        }

        public override float GetStrikeMinSpeed()
        {
            return 10;
        }

        public override float GetStrikeMinSpeedAi()
        {
            return 10;
        }

        /// <summary>
        /// The value is 0.6 here, a tenth longer than the men's 0.5.
        /// </summary>
        public override float GetTimeNeededBeforeNextAction()
        {
            return 0.6f;
        }

        /// <summary>
        /// Defend and pass are identical to the men's sets. Both scale from 5 down to 1.5; defend
        /// time runs 1.5 to 3 and pass time 1.8 to 2.8.
        /// </summary>
        public override TeamPassValues GetValuesDefend()
        {
            return new TeamPassValues()
            {
                IsForAI = false,
                StageType = ContenderStageType.Defend,
                StartingScale = 5,
                EndingScale = 1.5f,
                MaxTimeOnAction = 3f,
                MinTimeOnAction = 1.5f,
                BestScaleIsStarting = false,
                BestTimeIsMin = false,
                TimeFromMaxToMin = 1.0f,
                ForcePercentStartSecondFunctionOn = 0.5f,
                ForceTimeValueStartSecondFunction = 0.5f,
                UserForceSecondFunction = false
            };
        }

        public override TeamPassValues GetValuesDefendAi()
        {
            return new TeamPassValues()
            {
                IsForAI = true,
                StageType = ContenderStageType.Defend,
                StartingScale = 5,
                EndingScale = 1.5f,
                MaxTimeOnAction = 3f,
                MinTimeOnAction = 1.5f,
                BestScaleIsStarting = false,
                BestTimeIsMin = false,
                TimeFromMaxToMin = 1.0f,
                ForcePercentStartSecondFunctionOn = 0.5f,
                ForceTimeValueStartSecondFunction = 0.5f,
                UserForceSecondFunction = false
            };
        }

        public override TeamPassValues GetValuesPass()
        {
            return new TeamPassValues()
            {
                IsForAI = false,
                StageType = ContenderStageType.Pass,
                StartingScale = 5,
                EndingScale = 1.5f,
                MaxTimeOnAction = 2.8f,
                MinTimeOnAction = 1.8f,
                BestScaleIsStarting = false,
                BestTimeIsMin = false,
                TimeFromMaxToMin = 1.7f,
                ForcePercentStartSecondFunctionOn = 0.5f,
                ForceTimeValueStartSecondFunction = 0.5f,
                UserForceSecondFunction = false
            };
        }

        public override TeamPassValues GetValuesPassAi()
        {
            return new TeamPassValues()
            {
                IsForAI = true,
                StageType = ContenderStageType.Pass,
                StartingScale = 5,
                EndingScale = 1.5f,
                MaxTimeOnAction = 2.8f,
                MinTimeOnAction = 1.8f,
                BestScaleIsStarting = false,
                BestTimeIsMin = false,
                TimeFromMaxToMin = 1.7f,
                ForcePercentStartSecondFunctionOn = 0.5f,
                ForceTimeValueStartSecondFunction = 0.5f,
                UserForceSecondFunction = false
            };
        }

        /// <summary>
        /// Serve grows from 1.5 to 6 instead of 5. It uses a 0.84 to 2.7 window, 1.86 wide versus
        /// 1.76 for men, with TimeFromMaxToMin shortened to 0.28.
        /// </summary>
        public override TeamPassValues GetValuesServe()
        {
            return new TeamPassValues()
            {
                IsForAI = false,
                StageType = ContenderStageType.Serve,
                StartingScale = 1.5f,
                EndingScale = 6,
                MaxTimeOnAction = 2.7f,
                MinTimeOnAction = 0.84f,
                BestScaleIsStarting = true,
                BestTimeIsMin = true,
                TimeFromMaxToMin = 0.28f,
                ForcePercentStartSecondFunctionOn = 0.5f,
                ForceTimeValueStartSecondFunction = 1,
                UserForceSecondFunction = true
            };
        }

        /// <summary>
        /// Same values as GetValuesServe apart from IsForAI.
        /// </summary>
        public override TeamPassValues GetValuesServeAi()
        {
            return new TeamPassValues()
            {
                IsForAI = true,
                StageType = ContenderStageType.Serve,
                StartingScale = 1.5f,
                EndingScale = 6,
                MaxTimeOnAction = 2.7f,
                MinTimeOnAction = 0.84f,
                BestScaleIsStarting = true,
                BestTimeIsMin = true,
                TimeFromMaxToMin = 0.28f,
                ForcePercentStartSecondFunctionOn = 0.5f,
                ForceTimeValueStartSecondFunction = 1,
                UserForceSecondFunction = true
            };
        }

        /// <summary>
        /// Strike starts from scale 6 and uses a 0.6 to 2.4 time window. It is the only set in
        /// either class where both Force values are 0.7 rather than 0.5 or 1.
        /// </summary>
        public override TeamPassValues GetValuesStrike()
        {
            return new TeamPassValues()
            {
                IsForAI = false,
                StageType = ContenderStageType.Strike,
                StartingScale = 6,
                EndingScale = 1.5f,
                MaxTimeOnAction = 2.4f,
                MinTimeOnAction = 0.6f,
                BestScaleIsStarting = false,
                BestTimeIsMin = true,
                TimeFromMaxToMin = 1.7f,
                ForcePercentStartSecondFunctionOn = 0.7f,
                ForceTimeValueStartSecondFunction = 0.7f,
                UserForceSecondFunction = true
            };
        }

        /// <summary>
        /// Mirrors GetValuesStrike, with IsForAI set to true.
        /// </summary>
        public override TeamPassValues GetValuesStrikeAi()
        {
            return new TeamPassValues()
            {
                IsForAI = true,
                StageType = ContenderStageType.Strike,
                StartingScale = 6,
                EndingScale = 1.5f,
                MaxTimeOnAction = 2.4f,
                MinTimeOnAction = 0.6f,
                BestScaleIsStarting = false,
                BestTimeIsMin = true,
                TimeFromMaxToMin = 1.7f,
                ForcePercentStartSecondFunctionOn = 0.7f,
                ForceTimeValueStartSecondFunction = 0.7f,
                UserForceSecondFunction = true
            };
        }
    }
}
