/*
 * Describes one touch of the ball: its type, the contender, target and timing, and its accuracy
 * and pass strength. It converts both ways to ContenderTouchBallInfoData for the network. Only the
 * contender is replaced by its (team id, contender id) pair. Converting back looks that pair up in
 * ContendersCache, so the contender must already be registered there.
 */
using CommonNetworkLayer.Types;
using Multi;
using Touches;
using UnityEngine;
using TeamsAndContenders.Single;
using VolleyballChampionshipsMultiCommonTypes;

namespace Legacy.TeamsAndContenders
{
	public class ContenderTouchedBallInfo
	{
		public TouchType TouchType;
		public bool IsTrickyStrike;
		public Vector3 TargetPosition;
		public ContenderScript ContenderTouched;
		public float TargetTime;
		public bool WasForceOverflow;
		public Vector3 BallVelocity;
		public int TeamTouchCount;
		public Vector3 SupposedTarget;
		public float SupposedTargetTime;
		public bool ShouldNotGoToBall;
		public bool ForceShouldNotGoToBall;
		public float PercentAccuracy;
		public float PercentPassStrength;
		public float TimeActionWorstValue;

		public ContenderTouchedBallInfo()
		{
		}

		public static float CalculatePercentOfPassStrength(float time, TeamPassValues passValues, DifficultyLevel difficultyLevel) 
		{
			float clampedTime = time;
            float shortestTimeValue = passValues.GetShortestTimeValue(difficultyLevel);
            float longestTimeValue = passValues.LongestTimeValue(difficultyLevel);
            clampedTime = Mathf.Clamp(clampedTime, passValues.GetShortestTimeValue(difficultyLevel), passValues.LongestTimeValue(difficultyLevel));
            // The time is clamped to the shortest-longest range and mapped linearly, giving 1 at
            // the shortest time and 0 at the longest. Example: shortest 0.2, longest 1.0 and time
            // 0.6 give factor -1.25 and percent -0.75 + 1.25 = 0.5. When BestTimeIsMin is false,
            // the result is flipped so the longest time scores 1.
            float factor = 1f / (shortestTimeValue - longestTimeValue);
            float percent = factor * clampedTime - longestTimeValue * factor;
            if (!passValues.BestTimeIsMin)
            {
                percent = 1f - percent;
            }
            return percent;
		}
		
        public static bool IsDistinctForJudge(ContenderTouchedBallInfo last, ContenderTouchedBallInfo current)
        {
            if (last == null)
            {
                return true;
            }
            // No previous touch counts as distinct, and a missing current touch does not.
            // Otherwise a touch is distinct when its type differs or the touching team differs.
            return current != null && (last.TouchType != current.TouchType || !(last.ContenderTouched.TeamId == current.ContenderTouched.TeamId));
        }


		public ContenderTouchBallInfoData GetNetworkData()
		{
			// The argument order must match the data type's constructor.
			return new ContenderTouchBallInfoData((int)TouchType,
				IsTrickyStrike, TargetPosition.ToSerializable(), 
				new SerializableVector2Int(ContenderTouched.TeamId, ContenderTouched.ContenderInfo.Id), 
				TargetTime, 
				WasForceOverflow, 
				BallVelocity.ToSerializable(),
				TeamTouchCount, SupposedTarget.ToSerializable(), 
				SupposedTargetTime, 
				ShouldNotGoToBall, 
				ForceShouldNotGoToBall, 
				PercentAccuracy, PercentPassStrength,
				TimeActionWorstValue);
		}

		public static implicit operator ContenderTouchedBallInfo(ContenderTouchBallInfoData data)
		{
			return new ContenderTouchedBallInfo(data);
		}

		public static implicit operator ContenderTouchBallInfoData(ContenderTouchedBallInfo info)
		{
			return info.GetNetworkData();
		}

		public ContenderTouchedBallInfo(ContenderTouchBallInfoData data)
		{
			TouchType = (TouchType) data.TouchType;
			IsTrickyStrike = data.IsTrickyStrike;
			TargetPosition = data.TargetPosition;
			// The contender is found by the ids sent over the network rather than carried as an
			// object.
			ContenderTouched = ContendersCache.Contenders[data.TeamContenderTouchedIds];
			TargetTime = data.TargetTime;
			WasForceOverflow = data.WasForceOverflow;
			BallVelocity = data.BallVelocity;
			TeamTouchCount = data.TeamTouchCount;
			SupposedTarget = data.SupposedTarget;
			SupposedTargetTime = data.SupposedTargetTime;
			ShouldNotGoToBall = data.ShouldNotGoToBall;
			ForceShouldNotGoToBall = data.ForceShouldNotGoToBall;
			PercentAccuracy = data.PercentAccuracy;
			PercentPassStrength = data.PercentPassStrength;
			TimeActionWorstValue = data.TimeActionWorstValue;
		}
	}
}
