/*
 * Decides when the match becomes ready after the stadium intro. If the saved game is already
 * marked as started, camera-ready and game-ready fire at once. Otherwise a skip button shows;
 * pressing it, or a 12-second timeout, fires camera-ready immediately and game-ready one second
 * later.
 */
using System.Collections;

using UnityEngine;

public class StadiumPresentationController : EventsBase
{
    public GameObject ButtonSkip;

    private GameRules vrcGameRules;

    void Awake()
    {
        vrcGameRules = FindObjectOfType<GameRules>();
    }

    private void Start()
    {
        if (vrcGameRules.Pr_SavedGame.Pr_Result.Pr_MatchStarted)
        {
            InvokeGameIsReadyEvent(false);
        }
        else
        {
            ButtonSkip.SetActive(true);
            // Started by name so that StopCoroutine("SkipWatchDog") in OnSkipButtonClick can stop
            // it; Unity only stops coroutines started by string when they are stopped by string.
            StartCoroutine("SkipWatchDog");
        }
    }

    public void OnSkipButtonClick()
    {
        MenuSoundManager.PlayBtnClick();
        StopCoroutine("SkipWatchDog");
        InvokeGameIsReadyEvent(true);
    }

    private IEnumerator SkipWatchDog()
    {
        yield return new WaitForSeconds(12.0f);
        InvokeGameIsReadyEvent(true);
    }

    private void InvokeGameIsReadyEvent(bool vrpWithDelay)
    {
        HideSkipButton();
        InvokeEvent(En_EventsNames.GameIsCameraReady, null, vrcGameRules);

        if (vrpWithDelay)
        {
            InvokeEventDelayed(En_EventsNames.GameIsReady, null, vrcGameRules, 1.0f);
        }
        else
        {
            InvokeEvent(En_EventsNames.GameIsReady, null, vrcGameRules);
        }
    }

    private void HideSkipButton()
    {
        ButtonSkip.SetActive(false);
    }
}
