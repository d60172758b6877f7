/*
 * One team entry in the team picker. InitForTeam stores the team, shows its name in English or
 * Polish depending on the current language, sets the flag and shows the padlock for locked teams.
 * Every frame the name colour is blended from the slot's horizontal scale. A click publishes a
 * click sound and a TeamSlotClickedEvent carrying this slot and its team. SetPadlockInvisible
 * hides the padlock either at once or through a fade-and-grow animation.
 */
using Core;
using Core.InternalCommunication;
using Localization;
using Saveable;
using System;
using UI.Controls;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI.SelectTeam
{
    public class TeamSlot : CoreBehaviour
    {
        private const float MIN_SCALE = 0.45f;
        private const float MAX_SCALE = 1f;

        [SerializeField]
        private Button _slotButton;

        [SerializeField]
        private Color _startColor;
        [SerializeField]
        private Color _endColor;

        [SerializeField]
        private HorizontalScrollSnapScaler _scrollSnap;

        [SerializeField]
        private Text _teamNameLabel;

        [SerializeField]
        private Image _teamFlag;

        [SerializeField]
        private Image _padlock;

        public TeamInfo TeamInfo { get; private set; }

        public void InitForTeam(TeamInfo teamInfo, Sprite flagSprite, bool unlock)
        {
            TeamInfo = teamInfo;

            _teamNameLabel.text = LanguagesManager.CurrentLanguage == GameLanguage.ENG ? teamInfo.EnglishName : teamInfo.PolishName;
            _teamFlag.sprite = flagSprite;

            // The padlock is optional here; slots without one skip this step.
            if (_padlock != null)
            {
                _padlock.enabled = !unlock;
            }
        }

        protected override void OnAwake()
        {
            base.OnAwake();

            _slotButton.onClick.AddListener(OnSlotClicked);
        }

        private void Update()
        {
            float curScale = transform.localScale.x;
            curScale = Mathf.Clamp(curScale, MIN_SCALE, MAX_SCALE);
            float scaleRemap = Remap(curScale, MIN_SCALE, MAX_SCALE, 0, 1);


            _teamNameLabel.color = Color.Lerp(_startColor, _endColor, scaleRemap);
        }

        private float Remap(float value, float from1, float to1, float from2, float to2)
        {
            return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
        }

        private void OnSlotClicked()
        {
            CoreGameEventsManager.Publish(this, new Sounds.ButtonClickEvent());
            CoreGameEventsManager.Publish(this, new TeamSlotClickedEvent(this, TeamInfo));
        }

        public void SetPadlockInvisible(bool withAnim = false, Action<AbstractGoTween> callback = null)
        {
            if (!withAnim)
            {
                _padlock.enabled = false;
                return;
            }

            Color transparentColor = _padlock.color;
            transparentColor.a = 0f;

            // Both tweens run in one flow. Alpha goes to zero over 0.4 s from time 0, and scale
            // goes to 1.5 over 0.2 s from 0.1 s, so the flow lasts 0.4 s and the callback fires at
            // its end.
            GoTween changeAlpha = new GoTween(_padlock, 0.4f, new GoTweenConfig()
                    .colorProp("color", transparentColor)
                .setEaseType(GoEaseType.SineOut),
                null);

            GoTween changeScale = new GoTween(_padlock.transform, 0.2f, new GoTweenConfig()
                .vector3Prop("localScale", new Vector3(1.5f, 1.5f, 1))
                .setEaseType(GoEaseType.SineIn));

            GoTweenFlow flow = new GoTweenFlow();
            flow.insert(0, changeAlpha).insert(0.1f, changeScale);

            if (callback != null)
            {
                flow.setOnCompleteHandler(callback);
            }
            flow.play();
        }
    }
}
