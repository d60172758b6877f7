/*
 * Fades a panel and its item graphics in and out with a LerpScript ticked from Update, and
 * switches the panel's GameObject on and off at the ends of the fade. Show and Hide set the start
 * and end alpha, then start the lerp. Each step calls OnValueChanged, which interpolates alpha
 * between those two values, and OnLerpStateChanged toggles the object. A zero duration skips the
 * lerp. _lerp is created in Awake, so Show and Hide must not run before it.
 */
using LerpUtils;
using UnityEngine;
using UnityEngine.UI;
using UI;

namespace Tutorials
{
    public class InstructionPanelAnimation : MonoBehaviour
    {
        [SerializeField] private Graphic _panelGraphic;
        [SerializeField] private Graphic[] _itemsGraphic;

        private float _startValue;
        private float _endValue;

        private LerpScript _lerp;

        private void Awake()
        {
            _lerp = new LerpScript(
                true,
                false,
                OnValueChanged,
                OnLerpStateChanged
            );
        }

        private void Update()
        {
            // The lerp is ticked here once per frame.
            _lerp.OnUpdateFunctionCalled();
        }

        private void OnValueChanged(LerpScript lerpScript, bool forward, float time)
        {
            // For example, fading out from 1 to 0 at time 0.25 gives alpha 0.75; Mathf.Lerp clamps
            // time to the 0–1 range.
            var value = Mathf.Lerp(_startValue, _endValue, time);

            GraphicHelper.SetAlpha(_panelGraphic, value);
            GraphicHelper.SetAlpha(_itemsGraphic, value);
        }

        private void OnLerpStateChanged(LerpScript lerpScript, bool forward, bool started)
        {
            if (started)
            {
                // The panel is enabled at the start of a fade-in and disabled at the end of a
                // fade-out. The exact compares are reliable because only the literals 1f and 0f
                // are ever assigned.
                if (_endValue == 1f)
                {
                    _panelGraphic.gameObject.SetActive(true);
                }
            }
            else if (_endValue == 0f)
            {
                _panelGraphic.gameObject.SetActive(false);
            }
        }

        public void Show(float animDuration, bool forceStop = false)
        {
            // A running lerp is stopped only when forceStop is set.
            if (_lerp.Lerping && forceStop)
            {
                _lerp.Lerping = false;
            }

            // A zero duration just toggles visibility and sets alpha to fully opaque.
            if (Mathf.Approximately(animDuration, 0f))
            {
                GraphicHelper.SetAlpha(_panelGraphic, 1f);
                GraphicHelper.SetAlpha(_itemsGraphic, 1f);
                _panelGraphic.gameObject.SetActive(true);
                return;
            }

            _startValue = 0f;
            _endValue = 1f;
            _lerp.StartLerp(animDuration);
        }

        public void Hide(float vrpAnimDuration, bool vrpForceStop = false)
        {
            if (_lerp.Lerping && vrpForceStop)
            {
                _lerp.Lerping = false;
            }

            // A zero-duration hide only deactivates the panel and leaves its alpha as it was.
            if (Mathf.Approximately(vrpAnimDuration, 0f))
            {
                _panelGraphic.gameObject.SetActive(false);
                return;
            }

            _startValue = 1f;
            _endValue = 0f;
            _lerp.StartLerp(vrpAnimDuration);
        }
    }
}
