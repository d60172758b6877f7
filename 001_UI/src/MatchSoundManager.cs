/*
 * Plays match sound effects through the one AudioSource that this object is required to have. Each
 * public Play method either plays its clip at once or, when given a non-zero delay, waits in a
 * coroutine and then plays it. All playback goes through PlaySound, which does nothing while the
 * game's sound setting is off. PlayBlock also ignores calls that come too soon after the last one
 * it accepted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MatchSoundManager : MonoBehaviour {

    // Sounds
    public AudioClip ServeClip;
    public AudioClip AttackClip;
    public AudioClip BallBounceBottomClip;
    public AudioClip BallBounceTopClip;
    public AudioClip WhistleClip;
    public AudioClip PointScoredClip;
    public AudioClip LostPointClip;
    public AudioClip ScoredSetClip;


    // Variables
    private AudioSource vrcAudioSource;

    /// <summary>
    /// Time.time of the last PlayBlock call that was accepted. Because it starts at 0, PlayBlock
    /// also ignores calls in the first two seconds of play.
    /// </summary>
    private float vrcLastPlayBlockSoundTime = 0;
    /// <summary>
    /// Minimum gap, in seconds, between accepted PlayBlock calls.
    /// </summary>
    private float vrcPlayBlockSoundDelay = 2;

    // Use this for initialization
    void Awake()
    {
        // Every play call reuses this one cached source.
        vrcAudioSource = GetComponent<AudioSource>();

    }

    // Use this for initialization
    void Start()
    {

    }

    // Play Methods

    public void PlayServe()
    {
        PlaySound(ServeClip);
    }

    public void PlayAttack()
    {
        PlaySound(AttackClip);
    }

    public void PlayBallBounceBottom(float vrpDelay = 0)
    {
        // Only a delay of exactly 0 plays at once. Any other value, negative ones included, goes
        // through the coroutine.
        if (vrpDelay != 0)
        {
            StartCoroutine(PlaySoundWithDelay(BallBounceBottomClip, vrpDelay));
        }
        else
        {
            PlaySound(BallBounceBottomClip);
        }
    }

    public void PlayBlock(float vrpDelay = 0)
    {
        float vrlCurrentTime = Time.time;
        // The time is recorded when the call is made, not when the sound plays. Example with the 2
        // s gap: after a call accepted at 3.5 s, a call at 5.0 s is dropped (1.5 < 2), while a
        // call at 5.6 s plays and becomes the new reference time.
        if (vrlCurrentTime - vrcLastPlayBlockSoundTime < vrcPlayBlockSoundDelay)
        {
            return;
        }
        vrcLastPlayBlockSoundTime = vrlCurrentTime;
        if (vrpDelay != 0)
        {
            // PlayBlock uses the same clip as PlayBallBounceTop; only the throttle differs.
            StartCoroutine(PlaySoundWithDelay(BallBounceTopClip, vrpDelay));
        }
        else
        {
            PlaySound(BallBounceTopClip);
        }
    }

    public void PlayBallBounceTop(float vrpDelay = 0)
    {
        if (vrpDelay != 0)
        {
            StartCoroutine(PlaySoundWithDelay(BallBounceTopClip, vrpDelay));
        }
        else
        {
            PlaySound(BallBounceTopClip);
        }
    }

    public void PlayWhistle(float vrpDelay = 0)
    {
        if (vrpDelay != 0)
        {
            StartCoroutine(PlaySoundWithDelay(WhistleClip, vrpDelay));
        }
        else
        {
            PlaySound(WhistleClip);
        }
    }

    public void PlayPointScored(float vrpDelay = 0)
    {
        if (vrpDelay != 0)
        {
            StartCoroutine(PlaySoundWithDelay(PointScoredClip, vrpDelay));
        }
        else
        {
            PlaySound(PointScoredClip);
        }
    }

    public void PlayLostPoint(float vrpDelay = 0)
    {
        if (vrpDelay != 0)
        {
            StartCoroutine(PlaySoundWithDelay(LostPointClip, vrpDelay));
        }
        else
        {
            PlaySound(LostPointClip);
        }
    }

    public void PlayScoredSet(float vrpDelay = 0)
    {
        if (vrpDelay != 0)
        {
            StartCoroutine(PlaySoundWithDelay(ScoredSetClip, vrpDelay));
        }
        else
        {
            PlaySound(ScoredSetClip);
        }
    }

    private IEnumerator PlaySoundWithDelay(AudioClip vrpClip, float vrpDelay)
    {
        yield return new WaitForSeconds(vrpDelay);
        // The sound setting is checked only when the wait ends, so turning sound off during the
        // delay still suppresses the clip.
        PlaySound(vrpClip);
    }

    private void PlaySound(AudioClip vrpClip)
    {
        if (!GameHelper.GetSoundIsOn())
        {
            return;
        }
        // PlayOneShot lets clips overlap on the single source, each at volume scale 1.
        vrcAudioSource.PlayOneShot(vrpClip, 1);
    }
}
