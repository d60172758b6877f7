/*
 * Animates a challenge countdown bar by moving the image's anchorMax from its starting anchorMax
 * toward its starting anchorMin over _timeForChallenge seconds.
 */
using LerpUtils;
using UnityEngine;
using UnityEngine.UI;

namespace Legacy.TeamsAndContenders
{
    public class ChallengeProgressAnimator : MonoBehaviour
    {
        [SerializeField] private Image _challengeProgress;
        [SerializeField] private float _timeForChallenge = 2.0f;

        private Vector2 _startAnchor;
        private Vector2 _endAnchor;

        public LerpScript Lerp { get; private set; }

        private void Awake()
        {
            Lerp = new LerpScript(false, false, OnLerpValueChanged);
            _startAnchor = _challengeProgress.rectTransform.anchorMax;
            _endAnchor = _challengeProgress.rectTransform.anchorMin;
        }

        private void OnLerpValueChanged(LerpScript lerp, bool forward, float time)
        {
            // For example, a start of (1,1) and an end of (0,0) at time 0.5 give an anchorMax of
            // (0.5,0.5).
            Vector2 anchor = Vector2.Lerp(_startAnchor, _endAnchor, time);
            _challengeProgress.rectTransform.anchorMax = anchor;
        }

        public void StartProgress()
        {
            // Stopping first and resetting anchorMax makes every restart begin from the full bar,
            // even if the previous countdown was cut short.
            StopProgress();
            _challengeProgress.rectTransform.anchorMax = _startAnchor;
            Lerp.StartLerp(_timeForChallenge);
        }

        private void Update()
        {
            // The lerp is advanced only from here, once per frame.
            Lerp.OnUpdateFunctionCalled();
        }

        public void StopProgress()
        {
            Lerp.Lerping = false;
        }
    }
}
