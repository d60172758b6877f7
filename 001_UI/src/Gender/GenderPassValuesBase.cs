/*
 * Declares the per-gender tuning contract. Eight methods return TeamPassValues for the defend,
 * pass, strike and serve stages, each in a player form and an AI form. The float methods give
 * strike speed bounds, the pause between actions and player movement speeds.
 * GenderTypeExtension.ToPassValues picks the concrete subclass.
 */
using Legacy.TeamsAndContenders;

namespace Gender
{
    public abstract class GenderPassValuesBase
    {
        public abstract TeamPassValues GetValuesDefend();
        public abstract TeamPassValues GetValuesDefendAi();
        public abstract TeamPassValues GetValuesPass();
        public abstract TeamPassValues GetValuesPassAi();
        public abstract TeamPassValues GetValuesStrike();
        public abstract TeamPassValues GetValuesStrikeAi();
        public abstract TeamPassValues GetValuesServe();
        public abstract TeamPassValues GetValuesServeAi();

        public abstract float GetStrikeMinSpeed();
        public abstract float GetStrikeMinSpeedAi();
        public abstract float GetStrikeMaxSpeed();
        public abstract float GetStrikeMaxSpeedAi();
        public abstract float GetTimeNeededBeforeNextAction();

        public abstract float GetPlayerSpeedNormal();
        public abstract float GetPlayerSpeedBlock();
        public abstract float GetPlayerSpeedPlayerChange();
    }
}
