/*
 * Supplies the men's tuning values as fixed literals. Every TeamPassValues getter builds a new
 * object on each call, so a caller that edits the result changes nothing shared. Each AI getter
 * matches its player getter except for IsForAI. The defend and pass sets equal those in
 * GenderPassValuesWoman, while serve, strike and most float values differ. The class holds no
 * state, so the getters can be called in any order.
 */
using Legacy.TeamsAndContenders;

namespace Gender
{
    public class GenderPassValuesMan : GenderPassValuesBase
    {
        /// <summary>
        /// Movement speeds are 2.8 for block and 3.8 for normal movement. A player change runs at
        /// 7.6, exactly twice the normal speed.
        /// </summary>
        public override float GetPlayerSpeedBlock()
        {
            return 2.8f;
        }

        public override float GetPlayerSpeedNormal()
        {
            return 3.8f;
        }

        public override float GetPlayerSpeedPlayerChange()
        {
            return 7.6f;
        }

        /// <summary>
        /// Strike speed bounds are the same for player and AI: 10 to 35, a range of 25, compared
        /// with 10 to 30 in the women's set.
        /// </summary>
        public override float GetStrikeMaxSpeed()
        {
            return 35;
        }

        public override float GetStrikeMaxSpeedAi()
        {
            return 35;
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
        /// The value is 0.5 here and 0.6 in the women's set.
        /// </summary>
        public override float GetTimeNeededBeforeNextAction()
        {
            return 0.5f;
        }

        /// <summary>
        /// Defend and pass share StartingScale 5 shrinking to EndingScale 1.5, with both Best flags
        /// false. Defend spans 1.5 to 3 in action time, a window 1.5 wide, with TimeFromMaxToMin
        /// 1.0.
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

        /// <summary>
        /// Pass uses a narrower 1.8 to 2.8 action time window, 1.0 wide, and a longer
        /// TimeFromMaxToMin of 1.7. UserForceSecondFunction stays false, as in defend.
        /// </summary>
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
        /// Serve reverses the scale direction, growing from 1.5 to 5, and is the only stage in this
        /// class with BestScaleIsStarting true. ForceTimeValueStartSecondFunction is 1 rather than
        /// 0.5, TimeFromMaxToMin is just 0.3, and the time window runs 0.74 to 2.5.
        /// </summary>
        public override TeamPassValues GetValuesServe()
        {
            return new TeamPassValues()
            {
                IsForAI = false,
                StageType = ContenderStageType.Serve,
                StartingScale = 1.5f,
                EndingScale = 5f,
                MaxTimeOnAction = 2.5f,
                MinTimeOnAction = 0.74f,
                BestScaleIsStarting = true,
                BestTimeIsMin = true,
                TimeFromMaxToMin = 0.3f,
                ForcePercentStartSecondFunctionOn = 0.5f,
                ForceTimeValueStartSecondFunction = 1,
                UserForceSecondFunction = true
            };
        }

        /// <summary>
        /// Same values as GetValuesServe apart from IsForAI. The literal 5 used for EndingScale
        /// gives the same value as 5f in the player version.
        /// </summary>
        public override TeamPassValues GetValuesServeAi()
        {
            return new TeamPassValues()
            {
                IsForAI = true,
                StageType = ContenderStageType.Serve,
                StartingScale = 1.5f,
                EndingScale = 5,
                MaxTimeOnAction = 2.5f,
                MinTimeOnAction = 0.74f,
                BestScaleIsStarting = true,
                BestTimeIsMin = true,
                TimeFromMaxToMin = 0.3f,
                ForcePercentStartSecondFunctionOn = 0.5f,
                ForceTimeValueStartSecondFunction = 1,
                UserForceSecondFunction = true
            };
        }

        /// <summary>
        /// Strike keeps the 5 to 1.5 shrink but has a 1.6 wide time window, 0.4 to 2, with
        /// BestTimeIsMin and UserForceSecondFunction both true. TimeFromMaxToMin is 1.8, longer
        /// than the window itself.
        /// </summary>
        public override TeamPassValues GetValuesStrike()
        {
            return new TeamPassValues()
            {
                IsForAI = false,
                StageType = ContenderStageType.Strike,
                StartingScale = 5,
                EndingScale = 1.5f,
                MaxTimeOnAction = 2f,
                MinTimeOnAction = 0.4f,
                BestScaleIsStarting = false,
                BestTimeIsMin = true,
                TimeFromMaxToMin = 1.8f,
                ForcePercentStartSecondFunctionOn = 0.5f,
                ForceTimeValueStartSecondFunction = 0.5f,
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
                StartingScale = 5,
                EndingScale = 1.5f,
                MaxTimeOnAction = 2f,
                MinTimeOnAction = 0.4f,
                BestScaleIsStarting = false,
                BestTimeIsMin = true,
                TimeFromMaxToMin = 1.8f,
                ForcePercentStartSecondFunctionOn = 0.5f,
                ForceTimeValueStartSecondFunction = 0.5f,
                UserForceSecondFunction = true
            };
        }
    }
}
