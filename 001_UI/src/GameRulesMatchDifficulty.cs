/*
 * Selects one of three value sets, editable in the inspector, according to the match difficulty
 * stored in the shared rules info. OnInit must supply GameRules before
 * GetValuesForCurrentDifficulty is called, because the lookup reads Pr_GameRules.Pr_RulesInfo.
 * GameRulesMatchDifficultyValues is a plain serializable holder of timing, chance, block and
 * star-modifier numbers. Nothing in this code reads those numbers.
 */
using UnityEngine;

public class GameRulesMatchDifficulty : MonoBehaviour, I_GameRules
{
    /// <summary>
    /// Each difficulty has its own instance, so editing one set never changes the others.
    /// </summary>
    public GameRulesMatchDifficultyValues EasyValues = new GameRulesMatchDifficultyValues();
    public GameRulesMatchDifficultyValues NormalValues = new GameRulesMatchDifficultyValues();
    public GameRulesMatchDifficultyValues HardValues = new GameRulesMatchDifficultyValues();

    public GameRulesMatchDifficulty()
    {
    }

    public GameRules Pr_GameRules { get; internal set; }

    public void OnInit(GameRules vrpGameRules)
    {
        Pr_GameRules = vrpGameRules;
    }

    /// <summary>
    /// EASY shares the default label, so a difficulty value not listed here also returns
    /// EasyValues.
    /// </summary>
    public GameRulesMatchDifficultyValues GetValuesForCurrentDifficulty()
    {
        switch (Pr_GameRules.Pr_RulesInfo.Pr_MatchDifficulty)
        {
            default:
            case En_DifficultyLevel.EASY:
                return EasyValues;
            case En_DifficultyLevel.NORMAL:
                return NormalValues;
            case En_DifficultyLevel.HARD:
                return HardValues;
        }
    }
}

/// <summary>
/// Serializable lets Unity store and edit this nested class inside the component. Values saved on
/// the component replace the field initializers below.
/// </summary>
[System.Serializable]
public class GameRulesMatchDifficultyValues
{
    /// <summary>
    /// This is only a label. GetValuesForCurrentDifficulty picks a set by field, not by this value.
    /// </summary>
    public En_DifficultyLevel Difficulty;

    /// <summary>
    /// Fields without an initializer, such as the serve and strike limits, are zero unless they are
    /// set in the inspector.
    /// </summary>
    public float MAX_SERVE_ACTION_TIME_ADD;
    public float MAX_AI_SERVE_ACTION_TIME_ADD;
    public float MIN_SERVE_ACTION_TIME_ADD;
    public float MIN_AI_SERVE_ACTION_TIME_ADD;

    public float MAX_STRIKE_ACTION_TIME_ADD;
    public float MAX_AI_STRIKE_ACTION_TIME_ADD;
    public float MIN_STRIKE_ACTION_TIME_ADD;
    public float MIN_AI_STRIKE_ACTION_TIME_ADD;

    public float MAX_DEFEND_ACTION_TIME_ADD = 1f;
    public float MAX_AI_DEFEND_ACTION_TIME_ADD = 1f;
    public float MIN_DEFEND_ACTION_TIME_ADD = 0.5f;
    public float MIN_AI_DEFEND_ACTION_TIME_ADD = 0.5f;

    public float MAX_PASS_ACTION_TIME_ADD = 1f;
    public float MAX_AI_PASS_ACTION_TIME_ADD = 1f;
    public float MIN_PASS_ACTION_TIME_ADD = 0.5f;
    public float MIN_AI_PASS_ACTION_TIME_ADD = 0.5f;

    public float AI_CHANCES_DEFEND_BALL = 0.02f;
    public float AI_DEFEND_TIME_FROM_MIN_TO_MAX_ADD_VALUE;
    public float AI_PASS_TIME_FROM_MIN_TO_MAX_ADD_VALUE = 2f;
    public float AI_STRIKE_TIME_FROM_MIN_TO_MAX_ADD_VALUE = 2f;
    public float AI_SERV_TIME_FROM_MIN_TO_MAX_ADD_VALUE;
    public float FORCE_PROGRESS_TIME_FROM_MAX_TO_MIN = 0.8f;

    public float BLOCK_JUMP_TIME = 0.1f;
    public float BLOCK_STAY_IN_AIR_TIME = 0.1f;
    public float BLOCK_LAND_TIME = 0.1f;
    public float BLOCK_COLLIDER_MAX_X_POS = 0.35f;
    public float BLOCK_COLLIDER_MIN_X_POS = 0.15f;

    public float STAR_ATTACK_MODIFICATOR = -0.04f;
    public float STAR_DEFENSE_RUN_MODIFICATOR = 0.1f;
    public float STAR_SERVE_MODIFICATOR = -0.4f;
    public float STAR_BLOCK_STAY_IN_AIR_MODIFICATOR = 0.01f;

    /// <summary>
    /// The pass speed limits are given in metres per second for a one-star player, with a separate
    /// per-star modifier listed next to them.
    /// </summary>
    public float MIN_PASS_SPEED_METERS_PER_SECOND_ONE_STAR = 4f;
    public float MAX_PASS_SPEED_METERS_PER_SECOND_ONE_STAR = 9f;
    public float PASS_SPEED_METERS_PER_SECOND_STAR_MODIFICATOR = 0.4f;

    public float BLOCK_SWIPE_ATTACK_SETUP_SUCCESS = 0.3f;
    public float BLOCK_SWIPE_ATTACK_SETUP_FAILURE = 0.1f;
    public float BLOCK_SWIPE_ATTACK_SETUP_MIXED = 0.5f;
    public float STAR_BLOCK_SWIPE_ATTACK_SETUP_SUCCESS = 0.1f;
    public float STAR_BLOCK_SWIPE_ATTACK_SETUP_FAILURE = -0.02f;
    public float STAR_BLOCK_SWIPE_ATTACK_SETUP_MIXED = 0.05f;
    public float AI_BASE_SWIPE_CHANCES = 50f;
}
