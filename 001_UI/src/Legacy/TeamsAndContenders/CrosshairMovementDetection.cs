/*
 * Tracks a stream of crosshair positions and looks for the sample where the swipe turns back.
 * Start clears the history and records a first sample. Each AddNewPosition builds a sample holding
 * the time since that first sample, z through the dot product with forward, the normalized step
 * direction and sign-flip counters, then runs a one-shot real-time check before appending it,
 * unless that check is disabled. The batch overload of CheckForDirectionChange rescans the whole
 * history against a ladder of distance thresholds, and GetBestData narrows its candidates to one
 * sample. Start, Stop and Reset(true) raise StateChanged.
 */
using System;
using System.Collections.Generic;
using Saveable;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
	public class CrosshairMovementDetection
	{
		public delegate void OnMovementDetectionDetectedChange(CrosshairMovementDetection movementDetection, CrosshairMovementData position);

		public delegate void OnMovementDetectionDetectedStateChanged(CrosshairMovementDetection movementDetection, bool working);

		private const int MIN_DATA_COUNT = 4;

		private const float MIN_DEVIATION = 0.05f;

		private const float MIN_DISTANCE = 0.2f;

		private const int MAX_POINTS_COUNT_DIRECTION_CHANGED = 6;

		/// <summary>
		/// Samples in arrival order. The first one is the time origin for every later TimeDuration
		/// and must exist while Working, since AddNewPosition reads _data[0].
		/// </summary>
		private readonly List<CrosshairMovementData> _data;

		/// <summary>
		/// When true, AddNewPosition only records samples, and the real-time check never sets
		/// LastDirectionChange.
		/// </summary>
		public bool DontAnalizeDirectionChangeInRealTime;

		/// <summary>
		/// Makes the batch scan and GetBestData walk the history from newest to oldest, with a
		/// minimum count of 3 instead of 4.
		/// </summary>
		public bool Reverse;

		public bool Working { get; private set; }

		/// <summary>
		/// Set at most once between resets, by the real-time check. While it is non-null, later
		/// samples are not tested.
		/// </summary>
		public CrosshairMovementData LastDirectionChange { get; private set; }

		public List<CrosshairMovementData> Data
		{
			get
			{
				return _data;
			}
		}

		public CrosshairMovementData LastDataItem
		{
			get
			{
				if (_data == null || _data.Count == 0)
				{
					return null;
				}
				return _data[_data.Count - 1];
			}
		}

		public event OnMovementDetectionDetectedStateChanged StateChanged;

		public event OnMovementDetectionDetectedChange DirectionChange;

		public CrosshairMovementDetection()
		{
			_data = new List<CrosshairMovementData>(4000);
		}

		public void Start(Vector3 position)
		{
			// Reset(false) is used so that listeners get a single StateChanged(true) rather than
			// false followed by true.
			Reset(false);
			Working = true;
			if (this.StateChanged != null)
			{
				this.StateChanged(this, Working);
			}
			_data.Add(CreateDataForPosition(position));
		}

		public void Stop()
		{
			Working = false;
			if (this.StateChanged != null)
			{
				this.StateChanged(this, Working);
			}
		}

		public void Reset(bool invokeEventStateChanged = true)
		{
			Working = false;
			if (invokeEventStateChanged && this.StateChanged != null)
			{
				this.StateChanged(this, Working);
			}
			_data.Clear();
			LastDirectionChange = null;
		}

		public void AddNewPosition(Vector3 position)
		{
			if (!Working)
			{
				return;
			}
			// Start always stores a first sample, so _data[0] exists whenever Working is true.
			CrosshairMovementData crosshairMovementData = CreateDataForPosition(position, _data[0].Time);
			// The check runs before appending, so the average and deviation come from earlier
			// samples only, and LastDataItem is still the previous point.
			CheckForDirectionChange(crosshairMovementData);
			_data.Add(crosshairMovementData);
		}

		/// <summary>
		/// For each sample from index GetMinDataCount onward, compares its z (DotProduct) with the
		/// mean ± 1.96 deviations of all samples before it and measures the step from the previous
		/// sample. A sample qualifies for a threshold if it passes IsCorrectSwipePositionChange
		/// with that distance limit. Each threshold is consumed by the first sample that meets it,
		/// and the scan stops once all are used unless debug is on.
		/// </summary>
		public List<CrosshairMovementData> CheckForDirectionChange(int steps, List<CrosshairMovementData> data = null, bool debug = false)
		{
			List<CrosshairMovementData> list = GetDataFromParamOrDefault(data);
			if (Reverse)
			{
				// Copying keeps _data in its order, but the items are shared objects, so the
				// MinDistance and DirectionBeforeChangedCount writes below land on the stored
				// samples.
				list = new List<CrosshairMovementData>(list);
				list.Reverse();
			}
			List<CrosshairMovementData> list2 = new List<CrosshairMovementData>();
			steps = Mathf.Max(steps, 1);
			List<float> list3 = new List<float>(steps);
			for (int i = 0; i < steps; i++)
			{
				// Thresholds grow by 0.05 from 0.2. For steps = 8 they are 0.2, 0.25, ... 0.55.
				list3.Add(0.2f + 0.05f * (float)i);
			}
			string text = "Points: \n";
			if (list.Count > GetMinDataCount())
			{
				int num = list.Count;
				if (Reverse)
				{
					// The last three entries of the reversed list, which are the oldest samples,
					// are left out.
					num = Mathf.Max(0, num - 3);
				}
				int num2 = 0;
				for (int j = GetMinDataCount(); j < num; j++)
				{
					if (list3.Count == 0 && !debug)
					{
						break;
					}
					if (Reverse)
					{
						CrosshairMovementData crosshairMovementData = list[j];
						if (crosshairMovementData.DirectionChangedSign)
						{
							// Rebuilds the run counter in reversed order: 0 at a sign flip, then
							// the distance in samples from the last flip seen.
							num2 = j;
							crosshairMovementData.DirectionBeforeChangedCount = 0;
						}
						else
						{
							crosshairMovementData.DirectionBeforeChangedCount = j - num2;
						}
					}
					float average = GetAverage(j, list);
					float standardDeviation = GetStandardDeviation(average, j, list);
					bool flag = !CheckIsSameDirectionDotProduct(average, standardDeviation, list[j].DotProduct);
					CrosshairMovementData crosshairMovementData2 = ((!Reverse) ? list[j - 1] : list[j - 1]);
					float num3 = Vector3.Distance(list[j].Position, crosshairMovementData2.Position);
					if (debug)
					{
						text = text + "[" + j + "] = " + list[j].Position + "\n";
					}
					// Once every threshold is used, debug mode keeps scanning and tests later
					// samples against 0.2 alone.
					if (debug && list3.Count == 0)
					{
						bool flag2 = IsCorrectSwipePositionChange(flag, list[j], num3, 0.2f);
						if (flag2)
						{
							list[j].MinDistance = 0.2f;
							list2.Add(list[j]);
						}
						if (debug)
						{
							text = text + "[CorrectPos = " + flag2 + " DirectionChanged = " + flag + " Average = " + average + " Deviation = " + standardDeviation + " Distance " + num3 + "\n";
						}
					}
					else
					{
						// Iterates a copy because matching thresholds are removed from list3
						// inside the loop. A sample whose step is shorter than several thresholds
						// is added once per threshold, and its MinDistance ends at the largest.
						// For example, a step of 0.1 with all eight thresholds left adds the
						// sample eight times, empties list3 and ends the scan.
						List<float> list4 = new List<float>(list3);
						for (int k = 0; k < list4.Count; k++)
						{
							float num4 = list4[k];
							bool flag3 = IsCorrectSwipePositionChange(flag, list[j], num3, num4);
							if (flag3)
							{
								list[j].MinDistance = num4;
								list2.Add(list[j]);
								list3.Remove(num4);
							}
							if (debug)
							{
								text = text + "[CorrectPos = " + flag3 + " forMinDistance " + num4 + "]\n";
							}
						}
						if (debug)
						{
							text = text + " DirectionChanged = " + flag + " Average = " + average + " Deviation = " + standardDeviation + " Distance " + num3;
						}
					}
					if (debug)
					{
						text = text + " Dot = " + list[j].DotProduct + " Direction = " + list[j].Direction + " DirectionChangedSign = " + list[j].DirectionChangedSign.ToString() + " BeforeChangedSign = " + list[j].DirectionBeforeChangedCount;
						text += "\n";
					}
				}
			}
			if (debug)
			{
				Debug.Log(text);
			}
			return list2;
		}

		/// <summary>
		/// Runs the batch scan with eight thresholds over the stored history and reduces the result
		/// to one sample.
		/// </summary>
		public CrosshairMovementData CheckForDirectionChange()
		{
			return GetBestData(_data, CheckForDirectionChange(8));
		}

		/// <summary>
		/// Fits a line in the x-z plane from the first recorded sample to the first candidate, and
		/// another from the last sample to the last candidate (ends swapped under Reverse). It
		/// intersects the two lines and returns the recorded sample nearest the crossing. For z = x
		/// and z = -x + 2, a - a2 = 2, x = (2 - 0) / 2 = 1 and z = 1, so the target is (1, 0.5, 1).
		/// Parallel or vertical lines fall back to the first candidate.
		/// </summary>
		public CrosshairMovementData GetBestData(List<CrosshairMovementData> allPointsList, List<CrosshairMovementData> changeDirectionPoints)
		{
			if (changeDirectionPoints == null || changeDirectionPoints.Count == 0 || allPointsList == null || allPointsList.Count == 0)
			{
				return null;
			}
			if (changeDirectionPoints.Count == 1)
			{
				return changeDirectionPoints[0];
			}
			CrosshairMovementData crosshairMovementData = allPointsList[0];
			CrosshairMovementData crosshairMovementData2 = allPointsList[allPointsList.Count - 1];
			CrosshairMovementData crosshairMovementData3 = (Reverse ? changeDirectionPoints[changeDirectionPoints.Count - 1] : changeDirectionPoints[0]);
			CrosshairMovementData crosshairMovementData4 = (Reverse ? changeDirectionPoints[0] : changeDirectionPoints[changeDirectionPoints.Count - 1]);
			float a;
			float b;
			bool num = CalculateAAndB(out a, out b, crosshairMovementData.Position, crosshairMovementData3.Position);
			float a2;
			float b2;
			bool flag = CalculateAAndB(out a2, out b2, crosshairMovementData2.Position, crosshairMovementData4.Position);
			if (num && flag)
			{
				float num2 = a - a2;
				if (Mathf.Approximately(num2, 0f))
				{
					return changeDirectionPoints[0];
				}
				float val = (b2 - b) / num2;
				float num3 = a * val + b;
				// y is fixed at 0.5, so each sample's height also counts in the distance sort.
				Vector3 resultVector = new Vector3(val, 0.5f, num3);
				// Sorting a copy leaves the history in arrival order.
				List<CrosshairMovementData> list = new List<CrosshairMovementData>(allPointsList);
				list.Sort((CrosshairMovementData x, CrosshairMovementData y) => Vector3.Distance(x.Position, resultVector).CompareTo(Vector3.Distance(y.Position, resultVector)));
				return list[0];
			}
			return changeDirectionPoints[0];
		}

		private int GetMinDataCount()
		{
			if (!Reverse)
			{
				return 4;
			}
			return 3;
		}

		private void CheckForDirectionChange(CrosshairMovementData data)
		{
			// Fires at most once per Start or Reset, and needs more samples than GetMinDataCount
			// returns.
			if (LastDirectionChange != null || DontAnalizeDirectionChangeInRealTime || _data.Count <= GetMinDataCount())
			{
				return;
			}
			float average = GetAverage(_data.Count);
			float standardDeviation = GetStandardDeviation(average, _data.Count);
			bool flag = !CheckIsSameDirectionDotProduct(average, standardDeviation, data.DotProduct);
			// LastDataItem is still the previous sample because data has not been appended yet.
			float num = Vector3.Distance(data.Position, LastDataItem.Position);
			if (IsCorrectSwipePositionChange(flag, data, num))
			{
				// A turn found with |z| below 0.4 is ignored, and because LastDirectionChange
				// stays null the check runs again on the next sample.
				if (Mathf.Abs(data.Position.z) < 0.4f)
				{
					return;
				}
				LastDirectionChange = data;
				InvokeEventDirectionChanged();
			}
		}

		private void InvokeEventDirectionChanged()
		{
			if (LastDirectionChange != null && Working)
			{
				InvokeEventDirectionChanged(LastDirectionChange);
			}
		}

		private void InvokeEventDirectionChanged(CrosshairMovementData data)
		{
			if (this.DirectionChange != null && data != null)
			{
				this.DirectionChange(this, data);
			}
		}

		private bool CheckIsSameDirectionDotProduct(float average, float standardDeviation, float dotProduct)
		{
			// Band of ±1.95996 deviations around the mean. With mean 1.0 and deviation 0.1 the
			// band is [0.804, 1.196], so a z of 1.3 falls outside it and counts as a change of
			// direction.
			float num = average - 1.95996f * standardDeviation;
			float num2 = average + 1.95996f * standardDeviation;
			float num3 = Mathf.Min(num, num2);
			float num4 = Mathf.Max(num, num2);
			return num3 <= dotProduct && dotProduct <= num4;
		}

		private bool IsCorrectSwipePositionChange(bool directionChanged, CrosshairMovementData data, float distance, float? minDistance = default(float?))
		{
			float num = (minDistance.HasValue ? minDistance.GetValueOrDefault() : 0.2f);
			// Without a minDistance the limit is 0.2. Before any sign flip,
			// DirectionBeforeChangedCount stays 0, which passes the ≤ 6 test, so only the distance
			// limit decides. After a flip, the direction test also passes for the next six
			// samples.
			return (directionChanged || data.DirectionChangedSign || data.DirectionBeforeChangedCount <= 6) && distance < num;
		}

		/// <summary>
		/// Builds the line z = a·x + b through start and end in the x-z plane. It returns false
		/// when their x values nearly match, as the slope would be unbounded.
		/// </summary>
		private bool CalculateAAndB(out float a, out float b, Vector3 start, Vector3 end)
		{
			a = 0f;
			b = 0f;
			float num = end.x - start.x;
			if (Mathf.Approximately(num, 0f))
			{
				return false;
			}
			a = (end.z - start.z) / num;
			b = start.z - a * start.x;
			return true;
		}

		private float GetStandardDeviation(float average, int count, List<CrosshairMovementData> data = null)
		{
			List<CrosshairMovementData> dataFromParamOrDefault = GetDataFromParamOrDefault(data);
			float num = 0f;
			int num2 = Mathf.Min(count, dataFromParamOrDefault.Count);
			for (int i = 0; i < num2; i++)
			{
				float num3 = dataFromParamOrDefault[i].DotProduct - average;
				num += num3 * num3;
			}
			// Population deviation over the first count samples, floored at 0.05 so that a steady
			// stream still leaves a band around the mean.
			return Mathf.Max(0.05f, Mathf.Sqrt(num / (float)num2));
		}

		private List<CrosshairMovementData> GetDataFromParamOrDefault(List<CrosshairMovementData> data)
		{
			return data ?? _data;
		}

		private float GetAverage(int itemsCount, List<CrosshairMovementData> data = null)
		{
			List<CrosshairMovementData> dataFromParamOrDefault = GetDataFromParamOrDefault(data);
			float num = 0f;
			int num2 = Mathf.Min(itemsCount, dataFromParamOrDefault.Count);
			for (int i = 0; i < num2; i++)
			{
				num += dataFromParamOrDefault[i].DotProduct;
			}
			// Callers pass counts of at least 3 with at least that many samples present, so the
			// divisor is never zero.
			return num / (float)num2;
		}

		private CrosshairMovementData CreateDataForPosition(Vector3 position, float startingTime = -1f)
		{
			CrosshairMovementData crosshairMovementData = new CrosshairMovementData();
			crosshairMovementData.Position = position;
			crosshairMovementData.Time = Time.unscaledTime;
			if (startingTime < 0f)
			{
				crosshairMovementData.TimeDuration = 0f;
			}
			else
			{
				crosshairMovementData.TimeDuration = crosshairMovementData.Time - startingTime;
			}
			// Dotting with Vector3.forward yields position.z.
			crosshairMovementData.DotProduct = Vector3.Dot(Vector3.forward, position);
			CrosshairMovementData lastDataItem = LastDataItem;
			if (lastDataItem != null)
			{
				crosshairMovementData.Direction = crosshairMovementData.Position - lastDataItem.Position;
				crosshairMovementData.Direction.Normalize();
				crosshairMovementData.DirectionChangedSign = CheckDirectionChangedSign(lastDataItem.Direction, crosshairMovementData.Direction);
				// The counter stays 0 until a sign flip, restarts at 1 on the sample after a flip,
				// and then rises by one per sample.
				int num = ((lastDataItem.DirectionBeforeChangedCount != 0) ? (lastDataItem.DirectionBeforeChangedCount + 1) : 0);
				crosshairMovementData.DirectionBeforeChangedCount = (lastDataItem.DirectionChangedSign ? 1 : num);
			}
			return crosshairMovementData;
		}

		/// <summary>
		/// Flags a flip when the x or z component of the step direction changes sign. Components
		/// that are nearly equal are ignored.
		/// </summary>
		private bool CheckDirectionChangedSign(Vector3 last, Vector3 current)
		{
			int signFromValue = GetSignFromValue(last.x);
			int signFromValue2 = GetSignFromValue(current.x);
			int signFromValue3 = GetSignFromValue(last.z);
			int signFromValue4 = GetSignFromValue(current.z);
			bool equals = Mathf.Approximately(last.x, current.x);
			bool equals2 = Mathf.Approximately(last.z, current.z);
			if (CheckDirectionChangedSign(signFromValue, signFromValue2, equals))
			{
				return true;
			}
			return CheckDirectionChangedSign(signFromValue3, signFromValue4, equals2);
		}

		private int GetSignFromValue(float value)
		{
			if (Mathf.Approximately(value, 0f))
			{
				return 0;
			}
			if (value < 0f)
			{
				return -1;
			}
			return 1;
		}

		/// <summary>
		/// Returns true exactly when the two signs differ. The pairs (0, 1), (-1, 0) and (1, -1)
		/// all count, and (0, 0) does not.
		/// </summary>
		private bool CheckDirectionChangedSign(int lastSign, int currentSign, bool equals)
		{
			if (equals)
			{
				return false;
			}
			if (lastSign <= 0 && currentSign > 0)
			{
				return true;
			}
			if (lastSign < 0 && currentSign >= 0)
			{
				return true;
			}
			if (lastSign >= 0 && currentSign < 0)
			{
				return true;
			}
			if (lastSign > 0 && currentSign <= 0)
			{
				return true;
			}
			return false;
		}
	}
}
