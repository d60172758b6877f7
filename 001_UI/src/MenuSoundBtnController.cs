using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class MenuSoundBtnController : MonoBehaviour 
{
    /// <summary>
    /// Sprite ikona włączonego dźwięku
    /// </summary>
    public Sprite SoundOnSprite;
    /// <summary>
    /// Sprite ikona wyłączonego dźwięku
    /// </summary>
    public Sprite SoundOffSprite;

    /// <summary>
    /// Przycisk reprezentujący wyłączenie/włączanie dźwięku
    /// </summary>
    private Image vrcImage;


    /// <summary>
    /// Referencja na animację wyłączania/włączania dźwięku
    /// </summary>
    private GoTweenChain vrcAnimChain;


    private void Awake()
    {
        // The initial icon is set without animation and matches the stored sound flag.
        vrcImage = GetComponent<Image>();
        //ustawienie dźwięku
        SetSoundIcon(GameHelper.GetSoundIsOn(), false);
    }

    /// <summary>
    /// Reakcja na kliknięcie przycisku włączania/wyłączania dźwięków
    /// </summary>
    public void OnSoundBtnClick()
    {
        MenuSoundManager.PlayBtnClick();
        // This reads the flag rather than toggling it, so the toggle in
        // MainMenuManager.OnSoundBtnClick must run before this handler.
        Boolean vrlSoundOn = GameHelper.GetSoundIsOn();

        SetSoundIcon(vrlSoundOn);
    }

    /// <summary>
    /// Ustawienie przycisku dźwięku
    /// </summary>
    /// <param name="vrpSoundOn">true - pokaż że dźwięk jest włączony, fałsz - pokaż że dźwięk jest wyłączony</param>
    /// <param name="vrpWithAnim">True - with anim</param>
    private void SetSoundIcon(Boolean vrpSoundOn, Boolean vrpWithAnim = true)
    {
        if (vrpWithAnim)
        {
            // A chain still running from a rapid earlier click is destroyed before a new one
            // starts.
            if (vrcAnimChain != null)
            {
                vrcAnimChain.pause();
                vrcAnimChain.destroy();
                vrcAnimChain = null;
            }

            Color vrlFinalColor = vrcImage.color;
            vrlFinalColor.a = 1f;

            Color vrlAlpha = vrlFinalColor;
            vrlAlpha.a = 0f;

            GoTween vrlFadeTween = new GoTween(vrcImage, 0.2f, new GoTweenConfig().colorProp("color", vrlAlpha)
                .setEaseType(GoEaseType.SineOut));
            // The sprite swaps at the invisible midpoint: 0.2 s fade-out, then 0.2 s fade-in, 0.4
            // s in total.
            vrlFadeTween.setOnCompleteHandler(delegate(AbstractGoTween x)
            {
                vrcImage.sprite = vrpSoundOn ? SoundOnSprite : SoundOffSprite;
            });

            GoTween vrlShowTween = new GoTween(vrcImage, 0.2f, new GoTweenConfig().colorProp("color", vrlFinalColor)
                .setEaseType(GoEaseType.SineIn));

            vrcAnimChain = new GoTweenChain();
            vrcAnimChain.append(vrlFadeTween);
            vrcAnimChain.append(vrlShowTween);

            vrcAnimChain.setOnCompleteHandler(delegate(AbstractGoTween x)
            {
                // Clearing the reference on completion lets OnDestroy skip a finished chain.
                vrcAnimChain = null;
            });

            vrcAnimChain.play();

            return;
        }
        else
        {
            //bez animacji
            vrcImage.sprite = vrpSoundOn ? SoundOnSprite : SoundOffSprite;
        }
    }


    private void OnDestroy()
    {
        if (vrcAnimChain != null)
        {
            vrcAnimChain.pause();
            vrcAnimChain.destroy();
            vrcAnimChain = null;
        }
    }
}
