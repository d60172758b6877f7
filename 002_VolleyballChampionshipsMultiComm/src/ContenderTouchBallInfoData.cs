/*
 * Holds the data for one ball touch: its type and team touch count, target and supposed target
 * positions with their times, ball velocity, flags and percentages. The constructor sets every
 * field in declared order. Revert returns a copy with all three vectors turned a half-turn about
 * the Y axis and every other field left as it was.
 */
using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes {
	[ZeroFormattable]
	public struct ContenderTouchBallInfoData {
		/// <summary>
		/// The Index numbers fix each field's slot in the ZeroFormatter layout, so both ends must
		/// agree on them; renumbering or reusing one changes the wire format.
		/// </summary>
		[Index(0)]
		public int TouchType;
		[Index(1)]
		public bool IsTrickyStrike;
		[Index(2)]
		public SerializableVector3 TargetPosition;
		[Index(3)]
		public SerializableVector2Int TeamContenderTouchedIds;
		[Index(4)]
		public float TargetTime; // time needed to go to the target
		[Index(5)]
		public bool WasForceOverflow;
		[Index(6)]
		public SerializableVector3 BallVelocity;
		[Index(7)]
		public int TeamTouchCount;
		[Index(8)]
		public SerializableVector3 SupposedTarget;
		[Index(9)]
		public float SupposedTargetTime;
		[Index(10)]
		public bool ShouldNotGoToBall;
		[Index(11)]
		public bool ForceShouldNotGoToBall;
		[Index(12)]
		public float PercentAccuracy;
		[Index(13)]
		public float PercentPassStrength;
		[Index(14)]
		public float TimeActionWorstValue;


		public ContenderTouchBallInfoData(int touchType, bool isTrickyStrike, SerializableVector3 targetPosition, SerializableVector2Int teamContenderTouchedIds, float targetTime, bool wasForceOverflow, SerializableVector3 ballVelocity, int teamTouchCount, SerializableVector3 supposedTarget, float supposedTargetTime, bool shouldNotGoToBall, bool forceShouldNotGoToBall, float percentAccuracy, float percentPassStrength, float timeActionWorstValue) {
			TouchType = touchType;
			IsTrickyStrike = isTrickyStrike;
			TargetPosition = targetPosition;
			TeamContenderTouchedIds = teamContenderTouchedIds;
			TargetTime = targetTime;
			WasForceOverflow = wasForceOverflow;
			BallVelocity = ballVelocity;
			TeamTouchCount = teamTouchCount;
			SupposedTarget = supposedTarget;
			SupposedTargetTime = supposedTargetTime;
			ShouldNotGoToBall = shouldNotGoToBall;
			ForceShouldNotGoToBall = forceShouldNotGoToBall;
			PercentAccuracy = percentAccuracy;
			PercentPassStrength = percentPassStrength;
			TimeActionWorstValue = timeActionWorstValue;
		}

		/// <summary>
		/// Negates X and Z but keeps Y for TargetPosition, BallVelocity and SupposedTarget, so a
		/// target of (3, 1, -5) becomes (-3, 1, 5); applying Revert twice restores the original
		/// values. Times, ids, counts, flags and percentages pass through unchanged.
		/// </summary>
		public ContenderTouchBallInfoData Revert() {
			return new ContenderTouchBallInfoData(TouchType, IsTrickyStrike, new SerializableVector3(TargetPosition.X * -1f, TargetPosition.Y, TargetPosition.Z * -1f), TeamContenderTouchedIds, TargetTime, WasForceOverflow,
				new SerializableVector3(BallVelocity.X * -1f, BallVelocity.Y, BallVelocity.Z * -1f), TeamTouchCount,
				new SerializableVector3(SupposedTarget.X * -1f, SupposedTarget.Y, SupposedTarget.Z * -1f), SupposedTargetTime, ShouldNotGoToBall, ForceShouldNotGoToBall, PercentAccuracy, PercentPassStrength, TimeActionWorstValue);
		}
	}
}
