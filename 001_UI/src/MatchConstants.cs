/*
 * Static tuning values for the match: arena and half-field sizes, net heights for rallies and
 * serves, bullpen placement, pass height, block and player x limits, drag tolerance, and per-team
 * caps on changes and challenges.
 */
using UnityEngine;

public class MatchConstants
{
    /// <summary>
    /// These are public static fields rather than const or readonly, so any assignment at run time
    /// changes the value every reader sees.
    /// </summary>
    public static float MAX_ABSOLUTE_TARGET_PLAYER_POINT_X = 4.75f;
    public static float MAX_ABSOULTE_TARGET_PLAYER_POINT_Y = 9.25f;
    public static float NET_PLANE_HEIGHT_BLOCK = 0.2f;
    public static float NET_HEIGHT = 2.0f;
    public static float NET_HEIGHT_SERVE = 1.4f;
    public static float SERVE_THROW_BALL_Y_POSITION = 2.5f;

    public static float MIN_DISTANCE_FROM_NET = 0.01f;

    public static float ARENA_WIDTH = 9.0f;
    public static float ARENA_HEIGHT = 18.0f;
    /// <summary>
    /// Half of ARENA_HEIGHT: 18.0 / 2 = 9.0.
    /// </summary>
    public static float ARENA_TEAM_FIELD_HEIGHT = 9.0f;

    public static float BULLPEN_POINT_X = 9.2f;
    /// <summary>
    /// The two bullpen z values mirror each other at +5.35 and -5.35.
    /// </summary>
    public static float BULLPEN_TEAM_UP_POINT_Z = 5.35f;
    public static float BULLPEN_TEAM_DOWN_POINT_Z = -5.35f;
    public static float BULLPEN_HEIGHT = 5.5f;

    public static float SECOND_PASS_HEIGHT = 3.1f;

    public static float BLOCK_MAX_X_VALUE = 4.2f;

    public static float MAX_PLAYER_X_POS = 4.15f;

    public static float DISTANCE_DRAG_AS_TAP = 1.5f;

    public static int AVAILABLE_CHANGES_PER_TEAM = 6;
    public static int AVAILABLE_CHALLANGE_PER_TEAM = 2;
}
