/*
 * Builds a crosshair from up to four optional parts, chosen by a factory for each role: accuracy,
 * force, trick and movement detection. Start gives each present part its init data.
 * OnPositionChanged passes each drag position to the parts, Stop halts them, and
 * GetCurrentDataInfo gathers their values into one snapshot. State changes from the accuracy,
 * force and trick parts are re-raised as the controller's own StateChanged. Start and Stop also
 * raise it themselves, so listeners can get the same value more than once per call.
 */
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class CrosshairController
    {
        public CrosshairAccuracyFunction Accuracy { get; private set; }
        public CrosshairForceFunction Force { get; private set; }
        public CrosshairTrickFunction Trick { get; private set; }
        public CrosshairMovementDetection MovementDetector { get; private set; }
        public bool ForServe { get; private set; }
        public bool AI { get; private set; }
        public bool CanUseTrailRenderer { get; private set; }
        public bool BlockTrailRenderer { get; private set; }

        /// <summary>
        /// Last position given to OnPositionChanged. It stays null until the first call, which is
        /// why PositionChanged carries a nullable old position.
        /// </summary>
        private Vector3? _lastPosition;

        public delegate void OnCrosshairPositionChanged(CrosshairController controller, Vector3? oldPosition, Vector3 newPosition);
        public event OnCrosshairPositionChanged PositionChanged;

        public delegate void OnCrosshairStateChanged(CrosshairController controller, bool started);
        public event OnCrosshairStateChanged StateChanged;

        /// <summary>
        /// Any part may be null. Only non-null accuracy, force and trick parts get their
        /// StateChanged forwarded, and every other member checks for null before use.
        /// </summary>
        protected CrosshairController(CrosshairAccuracyFunction accuracy, CrosshairForceFunction force,
            CrosshairTrickFunction trick, CrosshairMovementDetection movement, bool forServe, bool forAi, bool canUseTrailRenderer = false)
        {
            Accuracy = accuracy;
            Force = force;
            MovementDetector = movement;
            ForServe = forServe;
            Trick = trick;

            if (Accuracy != null)
                Accuracy.StateChanged += OnAccuracyFunctionStateChanged;
            
            if (Force != null)
                Force.StateChanged += OnForceFunctionStateChanged;

            if (Trick != null)
                Trick.StateChanged += OnTrickFunctionStateChanged;

            CanUseTrailRenderer = canUseTrailRenderer;
            AI = forAi;
        }

        /// <summary>
        /// These handlers drop the sender and re-raise the event with this controller, so listeners
        /// need not know which part changed.
        /// </summary>
        private void OnAccuracyFunctionStateChanged(CrosshairAccuracyFunction accuracy, bool started)
        {
            StateChanged?.Invoke(this, started);
        }

        private void OnForceFunctionStateChanged(CrosshairForceFunction force, bool started)
        {
            StateChanged?.Invoke(this, started);
        }

        private void OnTrickFunctionStateChanged(CrosshairTrickFunction trick, bool started)
        {
            StateChanged?.Invoke(this, started);
        }

        /// <summary>
        /// Serve is the only role with ForServe set, which Start turns into BouncePossible on the
        /// accuracy init data. AI serves get no force part.
        /// </summary>
        public static CrosshairController CreateCrosshairServe(bool forAi = false)
        {
            return new CrosshairController(new CrosshairAccuracyFunction(), forAi?null:new CrosshairForceFunction(),
                null, null,true, forAi);
        }
        
        public static CrosshairController CreateCrosshairDefend(bool forAi)
        {
            return new CrosshairController(new CrosshairAccuracyFunction(), null, null, null,
                false, forAi);
        }
        
        /// <summary>
        /// Setter is the only factory that builds trick and movement parts and allows a trail
        /// renderer. All three are dropped for AI.
        /// </summary>
        public static CrosshairController CreateCrosshairSetter(bool forAi = false)
        {
            return new CrosshairController(new CrosshairAccuracyFunction(), forAi? null: new CrosshairForceFunction(),
                forAi? null: new CrosshairTrickFunction(),  forAi? null: new CrosshairMovementDetection(),
                false, forAi, true);
        }
        
        public static CrosshairController CreateCrosshairAttack(bool forAi = false)
        {
            return new CrosshairController(new CrosshairAccuracyFunction(), forAi? null: new CrosshairForceFunction(),
                null, null,false, forAi);
        }

        public static CrosshairController CreateStaticController()
        {
            return new CrosshairController(new CrosshairAccuracyFunction(), null,null, null,false, false);
        }

        /// <summary>
        /// A part starts only when both it and its init data are present, so null init data leaves
        /// that part as it was.
        /// </summary>
        public void Start(CrosshairAccuracyInitData initAccuracy, CrosshairForceInitData initForce, 
            bool resetMovementDetector = true, CrosshairTrickInitData initTrick = null)
        {
            // Cleared on every start. Only a started trick sets it, and the drag view hides its
            // trail while it is set.
            BlockTrailRenderer = false;

            if (Accuracy != null && initAccuracy != null)
            { 
                // Overwrites whatever the caller set, so it is true only for serve crosshairs.
                initAccuracy.BouncePossible = ForServe;
                Accuracy.StartAccuracy(initAccuracy);
            }

            if (Force != null && initForce != null)
                Force.StartForce(initForce);

            if (Trick != null && initTrick != null)
            {
                BlockTrailRenderer = true;
                Trick.StartTrick(initTrick);
            }
            
            // Passing false keeps the detector's earlier direction change across starts.
            if (MovementDetector != null & resetMovementDetector)
                MovementDetector.Reset();

            StateChanged?.Invoke(this, true);
        }

        /// <summary>
        /// Reports one part. For AI only accuracy counts; otherwise force wins when present, then
        /// accuracy, then trick. A human setter has every part, so its result follows force even
        /// while the trick runs.
        /// </summary>
        public bool IsWorking()
        {
            if (AI)
                return Accuracy?.Working??false;
            
            if (Force != null)
                return Force.Working;
            
            if (Accuracy != null)
                return Accuracy.Working;

            return (Trick != null && Trick.Working);
        }

        public void OnPositionChanged(Vector3 newPosition)
        {
            var lastPos = _lastPosition;
            _lastPosition = newPosition;

            if (MovementDetector != null)
            {
                // An idle detector with no recorded direction change is started at this position.
                // Once it has one, later positions are added instead, even after it stops.
                if (!MovementDetector.Working && MovementDetector.LastDirectionChange == null)
                    MovementDetector.Start(newPosition);
                else
                    MovementDetector.AddNewPosition(newPosition);
            }

            Force?.OnPositionChanged(newPosition);
            Accuracy?.OnPositionChanged(newPosition);

            PositionChanged?.Invoke(this, lastPos, newPosition);
        }

        public void Stop()
        {
            Accuracy?.Stop();
            Force?.Stop();
            MovementDetector?.Stop();
            Trick?.Stop();

            StateChanged?.Invoke(this, false);
        }

        /// <summary>
        /// Builds a new snapshot each call. Absent parts, or parts that return null, leave their
        /// fields at the CrosshairDataInfo defaults.
        /// </summary>
        public CrosshairDataInfo GetCurrentDataInfo()
        {
            CrosshairDataInfo dataInfo = new CrosshairDataInfo();
            
            if (Accuracy != null)
            {
                var currentData = Accuracy.GetCurrentValues();
                
                if (currentData != null)
                    dataInfo.Accuracy = new CrosshairAccuracyInfo(currentData);
            }
            
            if (Force != null)
            {
                var currentData = Force.GetCurrentValues();
                
                if (currentData != null)
                    dataInfo.Force = new CrosshairForceInfo(currentData);
            }
            
            if (MovementDetector != null)
            {
                dataInfo.Movement = MovementDetector.LastDirectionChange;
            }

            dataInfo.CrosshairLastPosition = _lastPosition??Vector3.zero;

            // Runs after force and accuracy, so when the trick has values its force and accuracy
            // replace the ones set above.
            if (Trick != null)
            {
                var currentData = Trick.GetCurrentValues();

                if (currentData != null)
                {
                    dataInfo.Force = new CrosshairForceInfo(currentData.ForceInfo);
                    dataInfo.Accuracy = new CrosshairAccuracyInfo(currentData.Accuracy);
                }
            }

            return dataInfo;
        }
    }
}
