/*
 * Remembers the last chosen effect id and whether it was on. Both values go to PlayerPrefs, and
 * the id is also written to the current competition save and, when one exists, the current game
 * save. Reads prefer the competition's id and fall back to PlayerPrefs.
 */
using Core.Attributes;
using Saveable;
using Rules;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    [CoreRegister]
    public class EffectsManager
    {
        private const string KEY_LAST_USED_EFFECT = "keyLastUsedEffect";
        private const string KEY_LAST_EFFECT_STATE = "keyLastEffectState";
        private readonly GameSaveManager _gameSaveManager;
        private readonly GameRules _gameRules;

        public EffectsManager(GameSaveManager manager, GameRules gameRules)
        {
            _gameSaveManager = manager;
            _gameRules = gameRules;
        }

        public void SetLastEffectId(int effectId)
        {
            PlayerPrefs.SetInt(KEY_LAST_USED_EFFECT, effectId);
        }

        public void SetLastEffectState(bool effectState)
        {
            PlayerPrefs.SetInt(KEY_LAST_EFFECT_STATE, effectState ? 1 : 0);
        }

        public bool GetLastEffectState()
        {
            // Multiplayer always reads as off, whatever was stored; a missing key defaults to 0,
            // which is off.
            return !_gameRules.IsMultiplayer && PlayerPrefs.GetInt(KEY_LAST_EFFECT_STATE, 0) == 1;
        }

        public int GetLastEffectId()
        {
            var id = _gameSaveManager.CurrentCompetition?.Value.LastEffectId;
            // A null competition and a stored id of 0 both fall back to the pref, which itself
            // defaults to 0.
            if (id == null || id == 0)
                return PlayerPrefs.GetInt(KEY_LAST_USED_EFFECT, 0);

            return id.Value;
        }

        public void SetEffect(int effectId, bool effectState)
        {
            // Unlike the getter, this has no null check, so CurrentCompetition must be set before
            // calling.
            _gameSaveManager.CurrentCompetition.Value.LastEffectId = effectId;
            GameSaveMatchData data = _gameSaveManager.CurrentGame.Value;
            if (data != null)
                data.LastEffectId = effectId;
            SetLastEffectId(effectId);
            SetLastEffectState(effectState);
        }
    }
}
