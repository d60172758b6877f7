using Core.InternalCommunication;
using VolleyballChampionshipsMultiCommonTypes;

namespace Legacy.TeamsAndContenders.Stats
{
	/// <summary>
	/// The judge's decision on a challenge, as received from the other player.
	/// </summary>
	public class ChallengeJudgeDecisionRequestEvent : CoreGameEvent
	{
		public ChallengeJudgeDecisionRequest Request { get; }

		public ChallengeJudgeDecisionRequestEvent(ChallengeJudgeDecisionRequest request)
		{
			Request = request;
		}
	}
}
