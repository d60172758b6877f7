/*
 * Holds an editable snapshot of another GenderPassValuesBase's speed, timing and pass settings.
 * The constructor reads every getter of the source once into settable properties. Each
 * TeamPassValues is rebuilt through its constructor from the source's value. Every getter override
 * returns its property, so code that reads through the base type sees whatever the properties were
 * last set to. A second GenderPassValuesBase is kept alongside, but none of the getters consult
 * it.
 */
using Gender;
using Legacy.TeamsAndContenders;
using UnityEngine;

public class GenderPassValuesCustom : GenderPassValuesBase
{
    /// <summary>
    /// Stored exactly as passed, which may be null; no member here reads it.
    /// </summary>
    public GenderPassValuesBase Defaults;

    public float PlayerSpeedBlock { get; set; }
    public float PlayerSpeedNormal { get; set; }
    public float PlayerSpeedPlayerChange { get; set; }
    public float StrikeMaxSpeed { get; set; }
    public float StrikeMaxSpeedAi { get; set; }
    public float StrikeMinSpeed { get; set; }
    public float StrikeMinSpeedAi { get; set; }
    public float TimeNeededBeforeNextAction { get; set; }
    public TeamPassValues ValuesDefend { get; set; }
    public TeamPassValues ValuesDefendAi { get; set; }
    public TeamPassValues ValuesPass { get; set; }
    public TeamPassValues ValuesPassAi { get; set; }
    public TeamPassValues ValuesServe { get; set; }
    public TeamPassValues ValuesServeAi { get; set; }
    public TeamPassValues ValuesStrike { get; set; }
    public TeamPassValues ValuesStrikeAi { get; set; }

    /// <summary>
    /// The float values are read once, so later changes to copy do not reach these properties. A
    /// null copy throws when the first getter is called, and defaults is not checked.
    /// </summary>
    public GenderPassValuesCustom(GenderPassValuesBase copy, GenderPassValuesBase defaults)
    {
        PlayerSpeedBlock = copy.GetPlayerSpeedBlock();
        PlayerSpeedNormal = copy.GetPlayerSpeedNormal();
        PlayerSpeedPlayerChange = copy.GetPlayerSpeedPlayerChange();
        StrikeMaxSpeed = copy.GetStrikeMaxSpeed();
        StrikeMaxSpeedAi = copy.GetStrikeMaxSpeedAi();
        StrikeMinSpeed = copy.GetStrikeMinSpeed();
        StrikeMinSpeedAi = copy.GetStrikeMinSpeedAi();
        TimeNeededBeforeNextAction = copy.GetTimeNeededBeforeNextAction();
        ValuesDefend = new TeamPassValues(copy.GetValuesDefend());
        ValuesDefendAi = new TeamPassValues(copy.GetValuesDefendAi());
        ValuesPass = new TeamPassValues(copy.GetValuesPass());
        ValuesPassAi = new TeamPassValues(copy.GetValuesPassAi());
        ValuesServe = new TeamPassValues(copy.GetValuesServe());
        ValuesServeAi = new TeamPassValues(copy.GetValuesServeAi());
        ValuesStrike = new TeamPassValues(copy.GetValuesStrike());
        ValuesStrikeAi = new TeamPassValues(copy.GetValuesStrikeAi());

        Defaults = defaults;
    }

    /// <summary>
    /// Each override below returns only its backing property, with no fallback to Defaults or to
    /// the source object.
    /// </summary>
    public override TeamPassValues GetValuesDefend()
    {
        return ValuesDefend;
    }

    public override TeamPassValues GetValuesDefendAi()
    {
        return ValuesDefendAi;
    }

    public override TeamPassValues GetValuesPass()
    {
        return ValuesPass;
    }

    public override TeamPassValues GetValuesPassAi()
    {
        return ValuesPassAi;
    }

    public override TeamPassValues GetValuesStrike()
    {
        return ValuesStrike;
    }

    public override TeamPassValues GetValuesStrikeAi()
    {
        return ValuesStrikeAi;
    }

    public override TeamPassValues GetValuesServe()
    {
        return ValuesServe;
    }

    public override TeamPassValues GetValuesServeAi()
    {
        return ValuesServeAi;
    }

    public override float GetStrikeMinSpeed()
    {
        return StrikeMinSpeed;
    }

    public override float GetStrikeMinSpeedAi()
    {
        return StrikeMinSpeedAi;
    }

    public override float GetStrikeMaxSpeed()
    {
        return StrikeMaxSpeed;
    }

    public override float GetStrikeMaxSpeedAi()
    {
        return StrikeMaxSpeedAi;
    }

    public override float GetTimeNeededBeforeNextAction()
    {
        return TimeNeededBeforeNextAction;
    }

    public override float GetPlayerSpeedNormal()
    {
        return PlayerSpeedNormal;
    }

    public override float GetPlayerSpeedBlock()
    {
        return PlayerSpeedBlock;
    }

    public override float GetPlayerSpeedPlayerChange()
    {
        return PlayerSpeedPlayerChange;
    }
}
