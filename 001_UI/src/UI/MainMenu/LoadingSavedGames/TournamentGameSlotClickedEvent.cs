/*
 * Defines two event payloads for the saved-games flow. One is a slot click carrying competition
 * type, slot id and gender. The other is a resume request carrying the save that
 * LoadingSavedGamesViewModel makes current and loads.
 */
using Core.InternalCommunication;
using Gender;
using Match;
using Rules;
using Saveable;
using UnityEngine.SceneManagement;

namespace UI.MainMenu.LoadingSavedGames
{
    public class TournamentGameSlotClickedEvent : CoreGameEvent
    {
        public CompetitionType CompetitionType { get; }
        public int SlotId { get; }
        public GenderType Gender { get; }

        public TournamentGameSlotClickedEvent(CompetitionType competitionType, int slotId, GenderType genderType)
        {
            CompetitionType = competitionType;
            SlotId = slotId;
            Gender = genderType;
        }
    }
    
    public class ResumeGameEvent : CoreGameEvent
    {
        public GameSaveInfo Save;

        public ResumeGameEvent(GameSaveInfo save)
        {
            Save = save;
        }
    }
}
