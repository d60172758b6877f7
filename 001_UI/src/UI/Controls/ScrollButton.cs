/*
 * A Button that fires its click when the pointer leaves rather than on click or release, and only
 * when the pointer left within 0.25 seconds of entering and moved under 15 pixels. This tells a
 * tap apart from a drag that passes over the button inside a scrolling list.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.Controls
{
    public class ScrollButton : Button
    {
        private Vector2 _position;
        private float _time;

        public override void OnPointerEnter(PointerEventData eventData)
        {
            _position = eventData.position;
            _time = Time.time;
            base.OnPointerEnter(eventData);
        }

        private bool WasScrolling(PointerEventData eventData)
        {
            var time = Time.time - _time;
            var distance = Vector2.Distance(_position, eventData.position);

            // A short, nearly still contact counts as a tap; anything longer or farther counts as
            // scrolling.
            if (time < 0.25f && distance < 15)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Left empty so the base click does not fire; clicks come only from OnPointerExit.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {

        }

        public override void OnPointerUp(PointerEventData eventData)
        {

        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            if (!interactable)
                return;

            base.OnPointerExit(eventData);

            if (!WasScrolling(eventData))
            {
                base.OnPointerClick(eventData);
            }
        }

    }
}
