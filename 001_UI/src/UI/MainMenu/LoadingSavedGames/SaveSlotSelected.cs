/*
 * An event carrying a chosen save slot's match type, gender and slot index. The constructor sets
 * all three, and none can change afterwards.
 */
using Core.InternalCommunication;

namespace UI.MainMenu.LoadingSavedGames
{
	public class SaveSlotSelected : CoreGameEvent
	{
		public Match.MatchType MatchType { get; }

		public int SlotId { get; }
		public Gender.GenderType Gender { get; }

		public SaveSlotSelected(Match.MatchType matchType, Gender.GenderType gender, int slotId)
		{
			MatchType = matchType;
			SlotId = slotId;
			Gender = gender;
		}
	}
}
