/*
 * Result of a trick shot: accuracy and force on top of the shared crosshair data, with overflow
 * and bounce enabled by default.
 */
namespace Legacy.TeamsAndContenders
{
	public class CrosshairTrickInfo : CrosshairDataBase
	{
		public CrosshairAccuracyInfo Accuracy;

		public CrosshairForceInfo ForceInfo;

		public CrosshairTrickInfo()
		{
			OverflowPossible = true;
			Bounce = true;
		}

		/// <summary>
		/// The copy constructor also builds new accuracy and force objects from the source's.
		/// </summary>
		public CrosshairTrickInfo(CrosshairTrickInfo info)
		{
			Copy(info);
			Accuracy = new CrosshairAccuracyInfo(info.Accuracy);
			ForceInfo = new CrosshairForceInfo(info.ForceInfo);
		}
	}
}
