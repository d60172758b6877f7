/*
 * Turns how long a force charge has run into a force value between a worst and a best value.
 * CrosshairForceInitData holds the end values, the sweep time and an optional two-segment curve.
 * CrosshairForceFunction starts a timed CrosshairForceInfo, either at once or at the first
 * position change, and raises StateChanged on start and stop. On Stop or GetCurrentValues it maps
 * the elapsed fraction onto the curve.
 */
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class CrosshairForceInitData
    {
        public float BestValues { get; }
        public float WorstValue { get; }
        public float TimeSecondFunctionOn { get; }
        public float ValueSecondFunctionStart { get; }
        public bool UseSecondFunction { get; }
        public float TimeFromMaxToMin { get; }
        /// <summary>
        /// When set, StartForce only stores the data, and the charge begins at the next
        /// OnPositionChanged.
        /// </summary>
        public bool StartForceOnPositionChanged;

        public CrosshairForceInitData(float bestValues, float worstValue, float timeFromMaxToMin,
            bool useSecondFunction = false, float timeSecondFunctionOn = 0, float valueSecondFunctionStart = 0)
        {
            BestValues = bestValues;
            WorstValue = worstValue;
            TimeSecondFunctionOn = timeSecondFunctionOn;
            ValueSecondFunctionStart = valueSecondFunctionStart;
            UseSecondFunction = useSecondFunction;
            TimeFromMaxToMin = timeFromMaxToMin;
        }
    }

    public class CrosshairForceFunction
    {   
        public bool Working { get; private set; }
        
        private CrosshairForceInitData _initData;
        private CrosshairForceInfo _forceInfo;
        
        public delegate void OnForceFunctionStateChanged(CrosshairForceFunction force, bool started);
        public event OnForceFunctionStateChanged StateChanged;

        public void StartForce(CrosshairForceInitData init)
        {
            // Null init clears Working but keeps the earlier force info and init data.
            if (init == null)
            {
                Working = false;
                return;
            }
            
            _initData = init;
            if (!_initData.StartForceOnPositionChanged)
                StartForce();
        }
        
        private void StartForce()
        {
            // A start while already working is ignored, so the charge time is not restarted.
            if (!Working)
            {
                Working = true;
                _forceInfo = new CrosshairForceInfo();
                _forceInfo.TimeFromMinToMax = _initData.TimeFromMaxToMin;
                _forceInfo.Start();
                    
                StateChanged?.Invoke(this, true);
            }
        }

        public void OnPositionChanged(Vector3 position)
        {
            if (!Working && _initData != null && _initData.StartForceOnPositionChanged)
                StartForce();
        }

        /// <summary>
        /// Always raises StateChanged with false, even if the function never started.
        /// </summary>
        public void Stop()
        {
            Working = false;
            
            StopAndCalculateForceValue();
            
            StateChanged?.Invoke(this, false);
        }

        public float GetTimeCalculations()
        {
            return _forceInfo?.GetTimeCalculations() ?? 0;
        }
        
        private void StopAndCalculateForceValue()
        {
            if (_forceInfo == null)
                return;
            
            _forceInfo.Stop();
            _forceInfo.Value = CalculateValueFromTime(_forceInfo.TimeCalculations);
        }

        public CrosshairForceInfo GetCurrentValues()
        {
            if (_forceInfo == null)
                return null;

            // Recomputes Value from the live time on each call and returns the same instance.
            // Callers that need a snapshot copy it, as CrosshairController does.
            _forceInfo.Value = CalculateValueFromTime(GetTimeCalculations());
            return _forceInfo;
        }

        private float CalculateValueFromTime(float time)
        {
            // With worst 0 and best 10, the linear curve gives 3 at time 0.3. With the second
            // function at TimeSecondFunctionOn 0.5 and ValueSecondFunctionStart 6, time 0.25 gives
            // 3 and time 0.75 gives 8 * 0.75 + 6 - 4 = 8.
            if (time <= 0)
                return _initData.WorstValue;
            if (time >= 1)
                return _initData.BestValues;

            if (_initData.UseSecondFunction)
            {
                if (time < _initData.TimeSecondFunctionOn)
                {
                    // First segment scales by time over TimeSecondFunctionOn, so it reaches
                    // ValueSecondFunctionStart at the switch point.
                    return (_initData.ValueSecondFunctionStart - _initData.WorstValue) * (time / _initData.TimeSecondFunctionOn) + _initData.WorstValue;
                }
                
                // Slope of the second segment, so the line passes through ValueSecondFunctionStart
                // at the switch time and reaches BestValues at time 1.
                float parameter = (_initData.BestValues - _initData.ValueSecondFunctionStart) / (1 - _initData.TimeSecondFunctionOn);   
                return parameter * time + _initData.ValueSecondFunctionStart - parameter * _initData.TimeSecondFunctionOn;
            }

            return (_initData.BestValues - _initData.WorstValue) * time + _initData.WorstValue;
        }
    }
}
