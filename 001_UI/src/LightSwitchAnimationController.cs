/*
 * Flashes a red light and then a blue light, 0.33 s each, from Start until StopAnimation is
 * called. Each coroutine cycle ends by calling Play, which starts the next cycle only while the
 * playing flag is set.
 */
using UnityEngine;
using System.Collections;

public class LightSwitchAnimationController : MonoBehaviour {

	public Light RedLight;
	public Light BlueLight;
	private bool vrcIsPlaying;

	void Start () {
		StartAnimation();
	}

	public void StartAnimation()
	{
		vrcIsPlaying = true;
		Play();
	}

	private void Play()
	{
		if (vrcIsPlaying) StartCoroutine(Animate());
	}

	private IEnumerator Animate()
	{
		RedLight.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.33f);
		RedLight.gameObject.SetActive(false);
		BlueLight.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.33f);
		BlueLight.gameObject.SetActive(false);
		Play();
	}

	public void StopAnimation()
	{
		vrcIsPlaying = false;
		// Both lights are hidden so that they stay off after the animation stops.
		BlueLight.gameObject.SetActive(false);
		RedLight.gameObject.SetActive(false);
	}
}
