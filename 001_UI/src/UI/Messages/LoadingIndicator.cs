/*
 * Animates a Text by appending one, two or three dots to its starting text, switching once per
 * second in a three-second cycle.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Messages {

    [RequireComponent(typeof(Text))]
    public class LoadingIndicator : MonoBehaviour {
        Text _text;
        string _defaultText;
        string[] _dots = new string[] {
            ".",
            "..",
            "..."
        };
        float _time;

        private void Start() {
            _text = GetComponent<Text>();
            // The starting text is captured once, so the dots replace each other and never pile
            // up.
            _defaultText = _text.text;
            StartCoroutine(Animate());
        }

        private IEnumerator Animate() {
            var index = 0;
            _time = 0;

            while(true) {
                // The running total wraps every 3 seconds. At 4.5 s the wrapped time is 1.5, which
                // selects index 1 and shows "..".
                var time = (_time += Time.deltaTime) % 3;
                if(time >= 0f && time < 1f) {
                    index = 0;
                } else if(time >= 1f && time < 2f) {
                    index = 1;
                } else {
                    index = 2;
                }
                _text.text = _defaultText + _dots[index];
                yield return null;
            }
        }
    }
}
