/*
 * Stores the last chosen effect id and its on or off state in PlayerPrefs, and copies the id into
 * the competition and match save data. Reading the id prefers the value saved with the current
 * competition and falls back to PlayerPrefs.
 */
using UnityEngine;

public class EffectsManager : MonoBehaviour {
    public static string KEY_LAST_USED_EFFECT = "keyLastUsedEffect";
    public static string KEY_LAST_EFFECT_STATE = "keyLastEffectState";

    public static void SetLastEffectId(int vrpEffectId) {
        PlayerPrefs.SetInt(KEY_LAST_USED_EFFECT, vrpEffectId);
    }

    public static void SetLastEffectState(bool vrpEffectState) {
        // The state is saved as 1 or 0, and a missing key reads as 0, which means false.
        PlayerPrefs.SetInt(KEY_LAST_EFFECT_STATE, !vrpEffectState ? 0 : 1);
    }

    public static int GetLastEffectId() {
        GameSaveManager vrlManager = FindObjectOfType<GameSaveManager>();
        if (vrlManager != null) {
            int vrlValue = vrlManager.Pr_CurrentCompetition.Pr_Result.Pr_LastEffectId;
            // A competition id of 0 counts as unset and falls back to PlayerPrefs, which also
            // defaults to 0.
            return vrlValue == 0 ? PlayerPrefs.GetInt(EffectsManager.KEY_LAST_USED_EFFECT, 0) : vrlManager.Pr_CurrentCompetition.Pr_Result.Pr_LastEffectId;
        }

        return PlayerPrefs.GetInt(EffectsManager.KEY_LAST_USED_EFFECT, 0);
    }

    public static bool GetLastEffectState() {
        return PlayerPrefs.GetInt(KEY_LAST_EFFECT_STATE, 0) == 1;
    }

    /// <summary>
    /// The on or off state is written only to PlayerPrefs. The competition result must exist, while
    /// a missing match result is skipped.
    /// </summary>
    public static void SetEffect(GameSaveManager vrpManager, int vrpEffectId, bool vrpEffectState) {
        vrpManager.Pr_CurrentCompetition.Pr_Result.Pr_LastEffectId = vrpEffectId;

        GameSaveMatchData vrlCurrent = vrpManager.Pr_CurrentGame.Pr_Result;
        if (vrlCurrent != null) {
            vrlCurrent.Pr_LastEffectId = vrpEffectId;
        }

        SetLastEffectId(vrpEffectId);
        SetLastEffectState(vrpEffectState);
    }
}
