/*
 * Flashes two serialized lights in turn, red then blue, in an endless loop that begins when the
 * component starts.
 */
using System.Collections;
using UnityEngine;

namespace Stadium
{
    public class LightSwitchAnimationController : MonoBehaviour
    {
        [SerializeField]
        private Light _redLight;

        [SerializeField]
        private Light _blueLight;
        
        private bool _isPlaying;

        private void Start()
        {
            StartCoroutine(Animate());
        }

        private IEnumerator Animate()
        {
            _redLight.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.33f);
            
            _redLight.gameObject.SetActive(false);
            _blueLight.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.33f);
            
            _blueLight.gameObject.SetActive(false);
            // Yielding a fresh Animate enumerator runs the cycle again as a nested coroutine, so
            // red and blue keep alternating every 0.33 seconds.
            yield return Animate();
        }
    }
}
