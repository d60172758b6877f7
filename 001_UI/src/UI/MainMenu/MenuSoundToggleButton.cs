/*
 * A menu sound toggle that shows SoundManager's current state when enabled. Animated changes fade
 * the image to transparent over 0.2 s, swap the sprite when that fade ends, then fade back to full
 * opacity over 0.2 s. At most one fade chain exists at a time, and it is stopped on destroy.
 */
using Core.Attributes;
using MVVM.Controls;
using Sounds;
using UnityEngine;

namespace UI.MainMenu
{
    public class MenuSoundToggleButton : ToggleButton
    {
        private GoTweenChain _goTweenChain;

        protected override void AfterEnabled(Sprite positive, Sprite negative)
        {
            base.AfterEnabled(positive, negative);
            SetValue(SoundManager.SoundIsOn);
        }

        protected override void SetPositive(Sprite positiveSprite, bool animatedTransition)
        {
            if (animatedTransition)
            {
                SetUpAnimation(() => { ToggleImage.sprite = positiveSprite; });
            }
            else
            {
                ToggleImage.sprite = positiveSprite;
            }
        }

        protected override void SetNegative(Sprite negativeSprite, bool animatedTransition)
        {
            if (animatedTransition)
            {
                SetUpAnimation(() => { ToggleImage.sprite = negativeSprite; });
            }
            else
            {
                ToggleImage.sprite = negativeSprite;
            }
        }

        private void SetUpAnimation(System.Action onComplete)
        {
            // A running chain is stopped before a new one starts, so quick repeated toggles never
            // run overlapping fades.
            if (_goTweenChain != null)
            {
                _goTweenChain.pause();
                _goTweenChain.destroy();
                _goTweenChain = null;
            }

            Color originalColor = ToggleImage.color;

            // Forcing alpha to 1 keeps the restore target fully opaque, even when an interrupted
            // fade left the image partly transparent.
            originalColor.a = 1.0f;
            var newColor = originalColor;
            newColor.a = 0;

            var goToTween1 =
                new GoTween(ToggleImage, 0.2f, new GoTweenConfig().colorProp("color", newColor)
                    .setEaseType(GoEaseType.SineOut));
            goToTween1.setOnCompleteHandler(x => { onComplete?.Invoke(); });

            var goToTween2 = new GoTween(ToggleImage, 0.2f,
                new GoTweenConfig().colorProp("color", originalColor)
                    .setEaseType(GoEaseType.SineIn));

            _goTweenChain = new GoTweenChain();
            _goTweenChain.append(goToTween1);
            _goTweenChain.append(goToTween2);
            // Clearing the reference on completion lets the next call and OnDestroy skip stopping
            // a finished chain.
            _goTweenChain.setOnCompleteHandler(x => { _goTweenChain = null; });
            _goTweenChain.play();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Stops the chain so it no longer animates this image after destruction.
            if (_goTweenChain != null)
            {
                _goTweenChain.pause();
                _goTweenChain.destroy();
                _goTweenChain = null;
            }
        }
    }
}
