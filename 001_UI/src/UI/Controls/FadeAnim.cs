/*
 * Fades the alpha of a set of UI graphics in or out over a given time and switches the
 * GameObject's active state to match. Show and Hide both create a LerpScript on first use, then
 * either apply the final alpha at once or start a lerp. The lerp's progress callback writes the
 * alpha, and its finish callback deactivates the object after a fade-out. Update drives the lerp
 * each frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Controls
{
    public class FadeAnim : MonoBehaviour
    {
        [SerializeField]
        private Graphic[] _buttonControls;

        private float _startValue;
        private float _endValue;

        private LerpUtils.LerpScript _lerp;

        void Start()
        {
            if(_lerp == null)
            {
                InitLerp();
            }
        }
        void Update()
        {
            _lerp?.OnUpdateFunctionCalled();
        }
        public void Show(float animationDuration, bool forceStop = false)
        {
            if(_lerp == null)
            {
                InitLerp();
            }

            // A running fade is left alone unless forceStop is set; in that case it is stopped and
            // the new fade replaces it.
            if (_lerp.Lerping)
            {
                if (!forceStop)
                    return;
                _lerp.Lerping = false;
            }

            // Activated before fading, so the graphics are visible and Update keeps driving the
            // lerp.
            gameObject.SetActive(true);

            if (Mathf.Approximately(animationDuration,0))
            {
                _buttonControls.SetAlpha(1);
                return;
            }

            _startValue = 0.0f;
            _buttonControls.SetAlpha(0);
            _endValue = 1.0f;
            // The immediate update applies the start alpha at progress 0 without waiting for the
            // next frame.
            _lerp.StartLerp(animationDuration);

            _lerp.OnUpdateFunctionCalled();
        }

        public void Hide(float animationDuration, bool forceStop = false)
        {
            if (_lerp == null)
            {
                InitLerp();
            }

            if (_lerp.Lerping)
            {
                if (!forceStop)
                    return;
                _lerp.Lerping = false;
            }

            // Zero duration, or an object that is not active, hides at once and deactivates without a lerp.
            if (!gameObject.activeInHierarchy || Mathf.Approximately(animationDuration, 0))
            {
                _buttonControls.SetAlpha(0);
                gameObject.SetActive(false);
                return;
            }

            _startValue = 1.0f;
            _buttonControls.SetAlpha(1);
            _endValue = 0.0f;
            _lerp.StartLerp(animationDuration);

            _lerp.OnUpdateFunctionCalled();
        }

        private void InitLerp()
        {
            _lerp = new LerpUtils.LerpScript(true, false, OnValueChanged, OnLerpStateChanged);
        }

        /// <summary>
        /// Only the end of a lerp matters here: a fade to 0 deactivates the object, and a fade to 1
        /// keeps it active.
        /// </summary>
        private void OnLerpStateChanged(LerpUtils.LerpScript lerp, bool forward, bool started)
        {
            if(started)
            {
                return;
            }

            if (Mathf.Approximately(_endValue, 0))
            {
                gameObject.SetActive(false);
                return;
            }

            if(Mathf.Approximately(_endValue, 1))
            {
                gameObject.SetActive(true);
            }            
        }

        /// <summary>
        /// time is the lerp's progress; fading out at time 0.25 gives alpha Mathf.Lerp(1, 0, 0.25)
        /// = 0.75.
        /// </summary>
        private void OnValueChanged(LerpUtils.LerpScript lerp, bool forward, float time)
        {
            _buttonControls.SetAlpha(Mathf.Lerp(_startValue, _endValue, time));
        }

        public bool IsAnimationRunning()
        {
            return _lerp?.Lerping ?? false;
        }
    }
}
