/*
 * Shrinks a progress image over TimeForChallenge seconds by moving its rect's anchorMax from its
 * starting value toward its anchorMin, giving a countdown bar for the challenge window. The
 * LerpScript is exposed so ChallengeScript can watch its state, and it is ticked from this
 * component's Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeProgressAnimator : MonoBehaviour
{
    // ********************* Public & Editor Variables *********************
    public Image ChallengeProgress;
    public float TimeForChallenge = 2;
    // ********************* Public & Editor Variables *********************

    // ********************* Private Variables *********************
    private Vector2 vrcStartAnchor;
    private Vector2 vrcEndAnchor;
    // ********************* Private Variables *********************
    

    #region Refs
    public LerpScript Pr_LerpScript { get; internal set; }
    #endregion


    #region Unity Methods
    private void Awake() {
        Pr_LerpScript = new LerpScript();
        Pr_LerpScript.Pr_LerpForwardAndBackward = false;
        Pr_LerpScript.Ev_ValueChanged += OnLerpValueChanged;

        vrcStartAnchor = ChallengeProgress.rectTransform.anchorMax;
        vrcEndAnchor = ChallengeProgress.rectTransform.anchorMin;
    }

    private void OnLerpValueChanged(LerpScript vrpScript, bool vrpForward, float vrpTime)
    {
        // Vector2.Lerp clamps t to 0..1, so at the end anchorMax equals anchorMin and the image's
        // anchored area has collapsed.
        Vector2 newAnchorMax = Vector2.Lerp(vrcStartAnchor, vrcEndAnchor, vrpTime);
        ChallengeProgress.rectTransform.anchorMax = newAnchorMax;
    }

    public void StartProgress()
    {
        StopProgress();

        // Resets the bar to full before each run so a restart does not begin from a partly drained
        // state.
        ChallengeProgress.rectTransform.anchorMax = vrcStartAnchor;
        Pr_LerpScript.StartLerp(TimeForChallenge);
    }

    public void StopProgress()
    {
        Pr_LerpScript.Pr_Lerping = false;
    }

    private void Update()
    {
        Pr_LerpScript.OnUpdateFunctionCalled();
    }
    #endregion

}
