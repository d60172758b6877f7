/*
 * Plays a short star effect on a UI canvas. Each StartAnimate call spawns one star from a prefab
 * and flies it to a random point on a line at the top. The star grows and fades out on the way,
 * and is destroyed at the end. A non-zero delay defers the same work through a coroutine, which
 * then calls StartAnimate with no delay.
 */
using System.Collections;
using Core.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Legacy.TeamsAndContenders
{
    public class ContenderMotivationAnimation : MonoBehaviour
    {
        private const float CORNER_X_POSITION = 150f;
        private const float CORNER_Y_POSITION = 150f;
        private const float ANIMATION_DURATION = 1f;

        [SerializeField] private GameObject _starPrefab = null;
        [SerializeField] Canvas _starsCanvas = null;
        
        IEnumerator StartAnimationDelay(float delay)
        {
            // WaitForSeconds follows scaled time, so a time scale of zero also holds the star
            // back.
            yield return new WaitForSeconds(delay);
            StartAnimate();
        }
        
        public void StartAnimate(float delay = 0f)
        {
            if (delay != 0f)
            {
                StartCoroutine(StartAnimationDelay(delay));
                return;
            }
            
            GameObject starObject = Instantiate(_starPrefab, new Vector3(0, 0, 0), Quaternion.identity, _starsCanvas.transform);
            Image starImage = starObject.GetComponent<Image>();

            starObject.transform.localRotation = Quaternion.identity;
            Vector3 targetPosition = Vector3.zero;
            targetPosition.y = CORNER_Y_POSITION;
            // The target sits at local y 150, with x drawn between -150 and 150.
            targetPosition.x = CollectionsExtension.Random.Range(-CORNER_X_POSITION, CORNER_X_POSITION);
            
			// The star starts at the canvas-local origin at half size, whatever position
			// Instantiate used.
			SetDefault(starImage);
		
			GoTween tweenToPosition = new GoTween(starImage.transform, ANIMATION_DURATION, new GoTweenConfig().localPosition(targetPosition).setEaseType(GoEaseType.ExpoIn));
			
			Color transparentColor = starImage.color;
			transparentColor.a = 0;
			
			GoTween fadeOutTween = new GoTween(starImage, 0.1f, new GoTweenConfig().colorProp("color", transparentColor).setEaseType(GoEaseType.SineOut));
			GoTween toNormalSize = new GoTween(starImage.transform, 0.2f, new GoTweenConfig().scale(new Vector3(1, 1, 1)).setEaseType(GoEaseType.SineIn));
			
			GoTweenFlow tweenFlow = new GoTweenFlow();
			tweenFlow.insert(0.0f, tweenToPosition);
			tweenFlow.insert(0.0f, toNormalSize);

			// The 0.1 s fade is inserted at 0.9 s, so it ends exactly when the 1 s flight does.
			tweenFlow.insert(ANIMATION_DURATION - 0.1f, fadeOutTween);
			// The image is enabled when the flow begins, and the star object is destroyed when the
			// flow completes.
			tweenFlow.setOnBeginHandler(x => { starImage.enabled = true; });
			tweenFlow.setOnCompleteHandler(x =>
			{
				Destroy(starObject);
			});
			tweenFlow.play();
        }


        void SetDefault(Image starImage)
        {
            starImage.transform.localPosition = Vector3.zero;
            starImage.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        }
    }
}
