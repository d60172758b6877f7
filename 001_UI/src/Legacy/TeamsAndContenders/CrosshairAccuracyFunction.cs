using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    /// <summary>
    /// Drives the crosshair scale over time from the starting scale to the ending scale. Accuracy
    /// is the scale's position along that range, expressed in [0,1].
    /// </summary>
    public class CrosshairAccuracyFunction
    {
        public delegate void OnAccuracyFunctionStateChanged(CrosshairAccuracyFunction accuracy, bool started);
        public event OnAccuracyFunctionStateChanged StateChanged;

        private CrosshairAccuracyInitData _initData;
        private CrosshairAccuracyInfo _accuracyInfo;

        /// <summary>
        /// [Read only]. Returns if Accuracy Function is currently working.
        /// </summary>
        public bool Working { get; private set; }

        /// <summary>
        /// Starts calculating scale and accuracy of crosshair. Functionality of the crosshair depends on the parameters passed to the init data.
        /// For more details about every parameter, see CrosshairAccuracyInitData class.
        /// </summary>
        /// <param name="initData">Parameters of crosshair movement in range [0, 1].</param>
        public void StartAccuracy(CrosshairAccuracyInitData initData)
        {
            // A null init data leaves the function idle and does not raise StateChanged.
            if (initData == null)
            {
                Working = false;
                return;
            }

            _initData = initData;
            StartAccuracy();
        }

        private void StartAccuracy()
        {
            Working = true;
            _accuracyInfo = new CrosshairAccuracyInfo(_initData.BouncePossible);
            // A motivated player reaches the end scale three times faster.
            _accuracyInfo.TimeFromMinToMax = _initData.IsPlayerMotivated ? _initData.TimeFromMinToMax/3 : _initData.TimeFromMinToMax;
            _accuracyInfo.Start();
            StateChanged?.Invoke(this, true);
        }

        /// <summary>
        /// Stops calculations. Current value of the crosshair will be saved, and can be picked up when call GetCurrentValues command.
        /// After the stop, StartAccuracy command will reset the current value to default.
        /// </summary>
        public void Stop()
        {
            Working = false;
            StopAndCalculateCurrentValue();
            StateChanged?.Invoke(this, false);
        }

        /// <summary>
        /// When so configured, movement freezes the current value but leaves Working true.
        /// </summary>
        public void OnPositionChanged(Vector3 position)
        {
            if (Working && _initData != null)
            {
                if (_initData.StopAccuracyOnPositionChanged)
                {
                    StopAndCalculateCurrentValue();
                }
            }
        }
        
        /// <summary>
        /// Gets current values of the crosshair accuracy. If called in working state, it will recalculate current values.
        /// </summary>
        public CrosshairAccuracyInfo GetCurrentValues()
        {
            if (_accuracyInfo == null)
                return null;
            
            CalculateCurrentValues();
            return _accuracyInfo;
        }

        private float GetTimeCalculations()
        {
            return _accuracyInfo?.GetTimeCalculations() ?? 0f;
        }

        private void StopAndCalculateCurrentValue()
        {
            _accuracyInfo?.Stop();
            CalculateCurrentValues();
        }

        private void CalculateCurrentValues()
        {
            // The scale is computed before the null check. It is only used when info exists.
            var timeCalcs = GetTimeCalculations();
            var currentScale = CalculateCurrentScale(timeCalcs);
            
            if (_accuracyInfo == null)
                return;

            if (_accuracyInfo.IsWorking)
            {
                _accuracyInfo.TimeCalculations = timeCalcs;
            }
            _accuracyInfo.Scale = currentScale;
            _accuracyInfo.Accuracy = CalculateCurrentPercentRadius(currentScale);
        }
        
        
        /// <summary>
        /// The tolerance is relative to the wanted scale. For example, wanted 2 with delta 0.1
        /// accepts scales from 1.8 to 2.2.
        /// </summary>
        public bool IsCurrentScaleNearValueWithEpsilonDelta(float wantedScale, float epsilonDelta)
        {
            var accuracyInfo = GetCurrentValues();

            if (accuracyInfo == null)
            {
                return false;
            }

            var epsilon = epsilonDelta * wantedScale;
            
            return (accuracyInfo.Scale - epsilon <= wantedScale) && (wantedScale <= accuracyInfo.Scale + epsilon);
        }

        private float CalculateCurrentScale(float currentTime)
        {
            if (_initData == null)
                return 0f;
            
            // Linear in normalised time and clamped between the two scales. For example, starting
            // 1, ending 3 and time 0.5 give 2.
            return Mathf.Clamp((_initData.EndingScale - _initData.StartingScale) * currentTime + _initData.StartingScale,
                                _initData.MinScale, _initData.MaxScale);
        }

        /// <summary>
        /// Inverse of the scale mapping: the starting scale gives 0 and the ending scale gives 1.
        /// Equal scales always give 1 to avoid dividing by zero.
        /// </summary>
        private float CalculateCurrentPercentRadius(float currentScale)
        {
            if (Mathf.Approximately(_initData.StartingScale, _initData.EndingScale))
                return 1f;
            
            var endingScale = 1f / (_initData.EndingScale - _initData.StartingScale);
            var startingScale = -endingScale * _initData.StartingScale;
            return endingScale * currentScale + startingScale;
        }
    }
}
