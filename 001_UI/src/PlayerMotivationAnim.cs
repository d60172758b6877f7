/*
 * Each call spawns one star image on the canvas and animates it with a tween flow. The star starts
 * at the origin at half scale and grows to full size in 0.2 s. Over AnimDuration it eases to a
 * random x on a fixed top row, fades in the last 0.1 s, and then destroys itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayerMotivationAnim : MonoBehaviour {

    public GameObject StarPrefab;
    public Canvas StarsCanvas;

    public float CornerXPos = 150;
    public float CornerYPos = 150;
    float AnimDuration = 1;

    private IEnumerator StartAnimationDelay(float vrpDelay)
    {
        yield return new WaitForSeconds(vrpDelay);

        StartAnimate();
    }


    public void StartAnimate(float vrpDelay = 0.0f)
    {
        // Any nonzero delay, negative included, goes through the coroutine, which calls back with
        // zero delay so only one star is made.
        if (vrpDelay != 0.0f)
        {
            StartCoroutine(StartAnimationDelay(vrpDelay));
            return;
        }


        GameObject lvcStarObj = Instantiate(StarPrefab, new Vector3(0, 0, 0), Quaternion.identity, StarsCanvas.transform);
        Image lvcStarImg = lvcStarObj.GetComponent<Image>();
        lvcStarObj.transform.localRotation = Quaternion.identity;

        Vector3 lvcEndPos = Vector3.zero;
        lvcEndPos.y = CornerYPos;
        // Float Random.Range includes both ends, so with the default 150 the end x lies in [-150,
        // 150].
        lvcEndPos.x = Random.Range(-CornerXPos, CornerXPos);

        SetDefault(lvcStarImg);
        GoTween lvcTween = new GoTween(
            lvcStarImg.transform,
            AnimDuration,
            new GoTweenConfig().localPosition(lvcEndPos).setEaseType(GoEaseType.ExpoIn)
            );

        Color lvcFade = lvcStarImg.color;
        lvcFade.a = 0;
        GoTween lvcTweenFade = new GoTween(
            lvcStarImg,
            0.1f,
            new GoTweenConfig().colorProp("color", lvcFade, false).setEaseType(GoEaseType.SineOut)
            );


        GoTween lvcScaleUp = new GoTween(
            lvcStarImg.transform,
            0.2f,
            new GoTweenConfig().scale(new Vector3(1, 1, 1)).setEaseType(GoEaseType.SineIn)
            );


        GoTweenFlow lvcFlow = new GoTweenFlow();

        lvcFlow.insert(0.0f, lvcTween);
        lvcFlow.insert(0.0f, lvcScaleUp);
        // Starting the 0.1 s fade at AnimDuration - 0.1 makes it end with the move; with
        // AnimDuration 1 it runs from 0.9 to 1.0.
        lvcFlow.insert(AnimDuration - 0.1f, lvcTweenFade);

        lvcFlow.setOnBeginHandler(x =>
        {
            lvcStarImg.enabled = true;
        });

        lvcFlow.setOnCompleteHandler(x =>
        {
            //Destroy image
            Destroy(lvcStarObj);
        });
        lvcFlow.play();
    }

    private void SetDefault(Image vrpStarImg)
    {
        vrpStarImg.transform.localPosition = Vector3.zero;
        vrpStarImg.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
    }
}
