/*
 * Records the last chosen effect id and its on or off state, writing the id to the save manager's
 * competition, its current game and PlayerPrefs, and the state to PlayerPrefs only.
 */
using Saveable;
using UnityEngine;

namespace Effects
{
    public static class GameEffects
    {
        private const string KEY_LAST_USED_EFFECT = "keyLastUsedEffect";
        private const string KEY_LAST_EFFECT_STATE = "keyLastEffectState";
        
        public static void SetLastEffectId(int effectId) 
        {
            PlayerPrefs.SetInt(KEY_LAST_USED_EFFECT, effectId);
        }

        public static void SetLastEffectState(bool effectState)
        {
            PlayerPrefs.SetInt(KEY_LAST_EFFECT_STATE, effectState ? 1 : 0);
        }

        public static int GetLastEffectId(GameSaveManager gameSaveManager = null)
        {
            // A null manager gives 0, which sends the lookup to PlayerPrefs, and a stored id of 0
            // counts as unset in the same way.
            int effectId = gameSaveManager?.CurrentCompetition.Value.LastEffectId ?? 0;
            
            if (effectId == 0)
                return PlayerPrefs.GetInt(KEY_LAST_USED_EFFECT, 0);

            return effectId;
        }

        /// <summary>
        /// True only when the stored value is exactly 1; a missing key defaults to false.
        /// </summary>
        public static bool LastEffectState => PlayerPrefs.GetInt(KEY_LAST_EFFECT_STATE, 0) == 1;

        public static void SetEffect(GameSaveManager gameSaveManager, int effectId, bool effectState)
        {
            gameSaveManager.CurrentCompetition.Value.LastEffectId = effectId;
            
            GameSaveMatchData matchData = gameSaveManager.CurrentGame.Value;
            if (matchData != null)
                matchData.LastEffectId = effectId;
            
            SetLastEffectId(effectId);
            SetLastEffectState(effectState);
        }
    }
}
