/*
 * Keeps one persistent background-music object that fades between two audio sources, one for menus
 * and one for matches. Each source has its own LerpScript, which Update advances every frame. When
 * a fade starts, the state handler captures the current volume. Each value change then
 * interpolates from that volume to the stored target. When a fade ends on a zero target, the
 * source is paused. The static calls reach the music only through the surviving instance, so they
 * do nothing until an Awake has registered one.
 */
using UnityEngine;

public class BackgroundMusic : MonoBehaviour
{
    public AudioSource MenuBackgroundAudioSource;
    public AudioSource MatchBackgroundAudioSource;

    /// <summary>
    /// The first instance to wake is kept. Any later copy destroys its own GameObject in Awake, so
    /// the music survives scene loads without duplicates.
    /// </summary>
    static BackgroundMusic vrcInstance;

    LerpScript vrcLerpMenuSoundVolumeScript;
    LerpScript vrcLerpMatchSoundVolumeScript;

    float vrcMenuStartValue;
    float vrcMenuEndValue;

    float vrcMatchStartValue;
    float vrcMatchEndValue;

    private void Awake()
    {
        if (vrcInstance != null && vrcInstance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        vrcInstance = this;

        DontDestroyOnLoad(this.gameObject);

        InitLerp();
    }

    void InitLerp()
    {
        // Both lerps run one way only and are ticked solely by the OnUpdateFunctionCalled calls in
        // Update.
        vrcLerpMenuSoundVolumeScript = new LerpScript();
        vrcLerpMenuSoundVolumeScript.Pr_LerpForwardAndBackward = false;
        vrcLerpMenuSoundVolumeScript.Pr_Forward = false;
        vrcLerpMenuSoundVolumeScript.Pr_UseUnscaledTime = true;

        vrcLerpMenuSoundVolumeScript.Ev_ValueChanged += OnMenuSoundLerpValueChanged;
        vrcLerpMenuSoundVolumeScript.Ev_StateChanged += OnMenuSoundLerpStateChanged;

        vrcLerpMatchSoundVolumeScript = new LerpScript();
        vrcLerpMatchSoundVolumeScript.Pr_LerpForwardAndBackward = false;
        vrcLerpMatchSoundVolumeScript.Pr_Forward = false;
        vrcLerpMatchSoundVolumeScript.Pr_UseUnscaledTime = true;

        vrcLerpMatchSoundVolumeScript.Ev_ValueChanged += OnMatchSoundLerpValueChanged;
        vrcLerpMatchSoundVolumeScript.Ev_StateChanged += OnMatchSoundLerpStateChanged;
    }

    // Update is called once per frame
    void Update()
    {
        if (vrcLerpMenuSoundVolumeScript != null)
        {
            vrcLerpMenuSoundVolumeScript.OnUpdateFunctionCalled();
        }
        if (vrcLerpMatchSoundVolumeScript != null)
        {
            vrcLerpMatchSoundVolumeScript.OnUpdateFunctionCalled();
        }
    }

    private void OnMatchSoundLerpStateChanged(LerpScript vrpScript, bool vrpForward, bool vrpStarted)
    {
        if (vrpStarted)
        {
            // The start value is read from the live volume, so a fade that replaces an unfinished
            // one continues from where the sound is. For example, a fade to 0 that is cut off at
            // 0.5 and retargeted to 0.8 rises from 0.5.
            vrcMatchStartValue = MatchBackgroundAudioSource.volume;
        }
        else
        {
            // The source pauses only when the finished fade's target was silence. The exact
            // comparison works because callers pass a literal 0f.
            if (vrcMatchEndValue == 0f)
            {
                MatchBackgroundAudioSource.Pause();
            }
        }
    }

    private void OnMatchSoundLerpValueChanged(LerpScript vrpScript, bool vrpForward, float vrpTime)
    {
        // For example, with a start of 0.2, an end of 0 and vrpTime 0.5, the volume becomes 0.1.
        float vlValue = Mathf.Lerp(vrcMatchStartValue, vrcMatchEndValue, vrpTime);
        MatchBackgroundAudioSource.volume = vlValue;
    }

    private void OnMenuSoundLerpStateChanged(LerpScript vrpScript, bool vrpForward, bool vrpStarted)
    {
        if (vrpStarted)
        {
            vrcMenuStartValue = MenuBackgroundAudioSource.volume;
        }
        else
        {
            if (vrcMenuEndValue == 0f)
            {
                MenuBackgroundAudioSource.Pause();
            }
        }
    }

    private void OnMenuSoundLerpValueChanged(LerpScript vrpScript, bool vrpForward, float vrpTime)
    {
        float vlValue = Mathf.Lerp(vrcMenuStartValue, vrcMenuEndValue, vrpTime);
        MenuBackgroundAudioSource.volume = vlValue;
    }

    public void MenuBackgroundVolumeTo(float vrpDuration, float vrpEndValue, bool vrpForce = false)
    {
        // When sound is off, requests are ignored unless forced. Stop forces its fades so the
        // music still goes quiet.
        if (!GameHelper.GetSoundIsOn() && vrpForce == false)
        {
            return;
        }

        // A source must be playing before it can fade up. A zero target leaves playback alone, and
        // the pause comes when that fade ends.
        if (vrpEndValue > 0f)
        {
            if (!MenuBackgroundAudioSource.isPlaying)
                MenuBackgroundAudioSource.Play();
        }
        // Any fade in progress is marked stopped before the new target is stored and the lerp is
        // restarted.
        if (vrcLerpMenuSoundVolumeScript.Pr_Lerping)
        {
            vrcLerpMenuSoundVolumeScript.Pr_Lerping = false;
        }
        vrcMenuEndValue = vrpEndValue;
        vrcLerpMenuSoundVolumeScript.StartLerp(vrpDuration);

    }

    public void MatchBackgroundVolumeTo(float vrpDuration, float vrpEndValue, bool vrpForce = false)
    {
        if (!GameHelper.GetSoundIsOn() && vrpForce == false)
        {
            return;
        }

        if (vrpEndValue > 0f)
        {
            if (!MatchBackgroundAudioSource.isPlaying)
                MatchBackgroundAudioSource.Play();
        }
        if (vrcLerpMatchSoundVolumeScript.Pr_Lerping)
        {
            vrcLerpMatchSoundVolumeScript.Pr_Lerping = false;
        }
        vrcMatchEndValue = vrpEndValue;
        vrcLerpMatchSoundVolumeScript.StartLerp(vrpDuration);

    }

    public static void Stop()
    {
        if (vrcInstance == null)
            return;

        // Both sources fade to zero over 2 units of time, regardless of the sound setting, and
        // each pauses when its fade completes.
        vrcInstance.MenuBackgroundVolumeTo(2f, 0f, true);
        vrcInstance.MatchBackgroundVolumeTo(2f, 0f, true);
    }

    public static void PlayMenu()
    {
        if (vrcInstance == null)
            return;

        // Fades the menu music to 0.2 and silences the match music. PlayMatch mirrors this with
        // the match music at 0.8.
        vrcInstance.MenuBackgroundVolumeTo(1f, 0.2f, false);
        vrcInstance.MatchBackgroundVolumeTo(1f, 0f, false);
    }

    public static void PlayMatch()
    {
        if (vrcInstance == null)
            return;

        vrcInstance.MenuBackgroundVolumeTo(1f, 0f, false);
        vrcInstance.MatchBackgroundVolumeTo(1f, 0.8f, false);
    }
}
