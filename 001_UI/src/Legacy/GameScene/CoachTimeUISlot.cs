/*
 * Shows one coach talk option, an icon and a translated message, and reports its slot and message
 * ids back to CoachTimeManager when clicked. SetData stores the ids and fades both parts in after
 * a stagger delay given by the manager.
 */
using System;
using Development.Logging;
using UnityEngine;
using UI.Controls;
using UnityEngine.UI;
using Saveable;
using Coach;

namespace Legacy.GameScene
{
    public class CoachTimeUISlot : MonoBehaviour
    {
        const float TRANSPARENT_ALPHA = 0f;

        /// <summary>
        /// Both stay -1 until SetData runs, and a click before then passes -1 for both.
        /// </summary>
        private int _slotId = -1;
        private int _messageId = -1;
        
        [SerializeField] private Image _icon;
        [SerializeField] private Text _message;

        [SerializeField]
        private CoachTimeManager _coachTimeManager;
        
        public void SetData(int slotId, CoachTimeMessage slotData, Sprite icon, float animateDelay)
        {
            try
            {
                this._slotId = slotId;
                this._messageId = slotData.Id;
                
                // A missing translation yields null text instead of an exception.
                this.AnimateText(animateDelay, slotData.GetTranslateForCurrentLanguage()?.Text);
                this.AnimateIcon(animateDelay, icon);
            }
            catch (Exception e)
            {
                CoreLogger.Log(this, "EXception occur during SetingData: " + e, LogLevel.Error);
            }
        }

        private void AnimateIcon(float animateDelay, Sprite newIcon)
        {
            // Hides the icon at once; the new sprite is swapped in only when the flow begins after
            // the delay, then faded to full alpha over 0.5 s.
            Color color = this._icon.color;
            color.a = TRANSPARENT_ALPHA;
            this._icon.color = color;

            color.a = 1f;
            GoTween tween = new GoTween(this._icon, 0.5f, new GoTweenConfig().colorProp("color", color).setEaseType(GoEaseType.SineIn));

            GoTweenFlow flow = new GoTweenFlow();
            flow.insert(animateDelay, tween);
            // Swapping at flow start keeps the old sprite hidden, not replaced, during the stagger
            // delay.
            flow.setOnBeginHandler((x) => { this._icon.sprite = newIcon; });
            flow.play();
        }

        private void AnimateText(float animateDelay, string newText)
        {
            // Same fade as the icon: alpha 0 now, new text at the delayed flow start, full alpha
            // after 0.5 s more.
            Color color = this._message.color;
            color.a = TRANSPARENT_ALPHA;
            this._message.color = color;

            color.a = 1f;
            GoTween tween = new GoTween(this._message, 0.5f, new GoTweenConfig().colorProp("color", color).setEaseType(GoEaseType.SineIn));

            GoTweenFlow flow = new GoTweenFlow();
            flow.insert(animateDelay, tween);
            flow.setOnBeginHandler((x) => { this._message.text = newText; });
            flow.play();
        }

        #region UI event
        public void OnSlotBtnClick()
        {
            // Does nothing when no manager is assigned.
            _coachTimeManager?.OnTrainerTimeSlotBtnClick(_slotId,_messageId);
        }
        #endregion   
    }
}
