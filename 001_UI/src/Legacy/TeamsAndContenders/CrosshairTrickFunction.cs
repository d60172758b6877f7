/*
 * Holds the inputs for a trick shot and produces its result. CrosshairTrickInitData stores best
 * and worst values, accuracy, motivation and a start-to-end span around the point where the
 * crosshair passed the net. StartTrick keeps that data, starts a fresh CrosshairTrickInfo and
 * raises StateChanged(true). Stop stops the info, fills it with the stored accuracy and the best
 * value as force, and raises StateChanged(false).
 */
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
	public class CrosshairTrickInitData
	{
		public CrosshairAccuracyInfo Accuracy { get; internal set; }

		public float TimeFromMinToMax { get; set; }

		public bool IsPlayerMotivated { get; set; }

		public float BestValue { get; internal set; }

		public float WorstValue { get; internal set; }

		public Vector3 StartingPos { get; internal set; }

		public Vector3 EndingPos { get; internal set; }

		public CrosshairTrickInitData(float bestValue, float worstValue, float timeFromMaxToMin, CrosshairAccuracyInfo accuracy, bool playerIsMotivated, Vector3 crosshairPassedNetPosition)
		{
			Accuracy = accuracy;
			TimeFromMinToMax = timeFromMaxToMin;
			BestValue = bestValue;
			WorstValue = worstValue;
			IsPlayerMotivated = playerIsMotivated;
			// The span is 5 units wide in x around the net point. For (1, 0.5, 2) it runs from
			// (-1.5, 0.5, 0) to (3.5, 0.5, 5).
			StartingPos = new Vector3(crosshairPassedNetPosition.x - 2.5f, crosshairPassedNetPosition.y, 0f);
			EndingPos = new Vector3(crosshairPassedNetPosition.x + 2.5f, crosshairPassedNetPosition.y, crosshairPassedNetPosition.z + 3f);
		}
	}
	public class CrosshairTrickFunction
	{
		public delegate void OnTrickFunctionStateChanged(CrosshairTrickFunction trick, bool started);

		private CrosshairTrickInitData _initData;

		private CrosshairTrickInfo _trickInfo;

		public bool Working { get; private set; }

		public event OnTrickFunctionStateChanged StateChanged;

		public void StartTrick(CrosshairTrickInitData init)
		{
			// A null init clears Working without raising StateChanged and keeps any earlier data.
			if (init == null)
			{
				Working = false;
				return;
			}
			_initData = init;
			StartTrick();
		}

		private void StartTrick()
		{
			Working = true;
			_trickInfo = new CrosshairTrickInfo();
			_trickInfo.TimeFromMinToMax = _initData.TimeFromMinToMax;
			_trickInfo.Start();
			if (this.StateChanged != null)
			{
				this.StateChanged(this, true);
			}
		}

		public void Stop()
		{
			Working = false;
			// Stop raises StateChanged(false) even if no trick was started.
			StopAndCalculateForceValue();
			if (this.StateChanged != null)
			{
				this.StateChanged(this, false);
			}
		}

		private void StopAndCalculateForceValue()
		{
			if (_trickInfo != null)
			{
				_trickInfo.Stop();
				GetCurrentValues();
			}
		}

		/// <summary>
		/// Each call rebuilds Accuracy and ForceInfo on the same info object and returns that
		/// shared instance. The force value is BestValue.
		/// </summary>
		public CrosshairTrickInfo GetCurrentValues()
		{
			if (_trickInfo == null)
			{
				return null;
			}
			_trickInfo.Accuracy = new CrosshairAccuracyInfo(false);
			_trickInfo.Accuracy = _initData.Accuracy;
			_trickInfo.ForceInfo = new CrosshairForceInfo();
			_trickInfo.ForceInfo.Value = _initData.BestValue;
			return _trickInfo;
		}
	}
}
