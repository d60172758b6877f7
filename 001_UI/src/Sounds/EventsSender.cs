/*
 * Handles the game's audio. Its events ask for button clicks, match sounds and music changes.
 * SoundManager keeps the sound on/off setting in PlayerPrefs, on by default, plus a static copy
 * that only the button-click handler reads. The menu and match music sources each fade through
 * their own LerpScript, advanced every frame in Update. A fade records the source's volume when it
 * starts, and pauses the source when it ends at zero. Music events cross-fade between the two
 * sources. Match sound events play one-shot clips, immediately or after a delay, on a shared
 * source.
 */
using System;
using Core.InternalCommunication;
using UnityEngine;
using Core;
using Core.Attributes;
using LerpUtils;

namespace Sounds
{
    /// <summary>
    /// Setting DoubleClickPossible to false makes the click sound skip a new click while the
    /// previous one is still playing.
    /// </summary>
    public class ButtonClickEvent : CoreGameEvent
    {
        public bool DoubleClickPossible { get; }

        public ButtonClickEvent(bool doubleClickPossible = true)
        {
            DoubleClickPossible = doubleClickPossible;
        }
    }

    /// <summary>
    /// A Delay above zero defers the clip by that many seconds through a coroutine.
    /// </summary>
    public class PlayMatchSoundEvent : CoreGameEvent
    {
        public SoundType Sound { get; }
        public float Delay { get; }

        public PlayMatchSoundEvent(SoundType sound, float delay = 0f)
        {
            Sound = sound;
            Delay = delay;
        }
    }

    public class SoundManager : CoreBehaviour
    {
        [SerializeField]
        private AudioSource _menuBackgroundAudioSource;
        [SerializeField]
        private AudioSource _matchBackgroundAudioSource;
        [SerializeField]
        private AudioSource _menuButtonClickAudioSource;
        [SerializeField]
        private AudioClip _serveClip;
        [SerializeField]
        private AudioClip _attackClip;
        [SerializeField]
        private AudioClip _ballBounceBottomClip;
        [SerializeField]
        private AudioClip _ballBounceTopClip;
        [SerializeField]
        private AudioClip _whistleClip;
        [SerializeField]
        private AudioClip _pointScoredClip;
        [SerializeField]
        private AudioClip _lostPointClip;
        [SerializeField]
        private AudioClip _scoredSetClip;
        [SerializeField]
        private AudioSource _matchSoundsAudioSource;

        private float _lastButtonClickPlayTime = -1f;
        private const float PLAY_BLOCK_SOUND_DELAY = 2f;

        private const string KEY_SOUND_ON = "keySoundEnabled";
        /// <summary>
        /// A cached copy of SoundIsOn, refreshed on Awake and by both setters; the button-click
        /// handler reads this copy instead of PlayerPrefs.
        /// </summary>
        private static bool _soundIsOn;

        private LerpScript _menuSoundLerp, _matchSoundLerp;
        private float _menuStartVolume, _menuEndVolume;
        private float _matchStartVolume, _matchEndVolume;
        private float _lastPlayBlockSoundTime;

        /// <summary>
        /// Reads PlayerPrefs on every call; a missing key counts as 1, so sound is on until turned
        /// off.
        /// </summary>
        public static bool SoundIsOn => PlayerPrefs.GetInt(KEY_SOUND_ON, 1) == 1;

        public static void SetSoundIsOn(bool value)
        {
            PlayerPrefs.SetInt(KEY_SOUND_ON, value ? 1 : 0);
            PlayerPrefs.Save();
            // Refreshes the cache so the next button click respects the new setting.
            _soundIsOn = SoundIsOn;
        }

        public static void SwitchSound()
        {
            // Flips the stored value: on becomes 0 and off becomes 1.
            PlayerPrefs.SetInt(KEY_SOUND_ON, SoundIsOn ? 0 : 1);
            PlayerPrefs.Save();
            _soundIsOn = SoundIsOn;
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            _soundIsOn = SoundIsOn;
            // Each background source gets its own fader, whose callbacks set the volume and handle
            // the fade's start and end.
            _menuSoundLerp = new LerpScript(true, false, OnMenuSoundLerpValueChanged, OnMenuSoundLerpStateChanged);
            _matchSoundLerp = new LerpScript(true, false, OnMatchSoundLerpValueChanged, OnMatchSoundLerpStateChanged);
        }

        void Update()
        {
            // Fades only advance through these per-frame calls.
            _menuSoundLerp.OnUpdateFunctionCalled();
            _matchSoundLerp.OnUpdateFunctionCalled();
        }

        private void OnMenuSoundLerpValueChanged(LerpScript lerpScript, bool forward, float time)
        {
            // time is the fade's progress; for a start of 0.2 and an end of 0, a time of 0.5 gives
            // a volume of 0.1.
            _menuBackgroundAudioSource.volume = Mathf.Lerp(_menuStartVolume, _menuEndVolume, time);
        }

        private void OnMenuSoundLerpStateChanged(LerpScript lerpScript, bool forward, bool started)
        {
            if (started)
            {
                // Taking the start from the live volume lets a fade that replaces an unfinished
                // one continue from wherever the volume was.
                _menuStartVolume = _menuBackgroundAudioSource.volume;
            }
            else
            {
                // The end volume is set from literal zeros when fading out, so the exact
                // comparison matches; the source is then paused rather than left playing silently.
                if (_menuEndVolume == 0.0f)
                {
                    _menuBackgroundAudioSource.Pause();
                }
            }
        }

        private void OnMatchSoundLerpStateChanged(LerpScript lerpScript, bool forward, bool started)
        {
            if (started)
            {
                _matchStartVolume = _matchBackgroundAudioSource.volume;
            }
            else
            {
                // Same as for the menu source: a fade that ends at zero pauses the match music.
                if (_matchEndVolume == 0.0f)
                {
                    _matchBackgroundAudioSource.Pause();
                }
            }
        }

        private void OnMatchSoundLerpValueChanged(LerpScript lerpScript, bool forward, float time)
        {
            _matchBackgroundAudioSource.volume = Mathf.Lerp(_matchStartVolume, _matchEndVolume, time);
        }

        public void MenuBackgroundVolumeTo(float duration, float endValue, bool force = false)
        {
            // With sound off, fades are ignored unless forced; StopMusicEvent forces them so music
            // can always be faded out.
            if (!SoundIsOn && !force)
                return;
            
            // The source is started before a fade-in so the rising volume is heard; a fade to zero
            // does not start playback.
            if (endValue > 0.0f)
            {
                if (!_menuBackgroundAudioSource.isPlaying)
                {
                    _menuBackgroundAudioSource.Play();
                }
            }


            // Any running fade is stopped first, so the new one replaces it.
            if (_menuSoundLerp.Lerping)
            {
                _menuSoundLerp.Lerping = false;
            }
            // The target must be stored before StartLerp, because the value callback reads it on
            // every step.
            _menuEndVolume = endValue;
            _menuSoundLerp.StartLerp(duration);
        }

        public void MatchBackgroundVolumeTo(float duration, float endValue, bool force = false)
        {
            if (!SoundIsOn && !force)
                return;

            if (endValue > 0.0f)
            {
                if (!_matchBackgroundAudioSource.isPlaying)
                {
                    _matchBackgroundAudioSource.Play();
                }
            }


            if (_matchSoundLerp.Lerping)
            {
                _matchSoundLerp.Lerping = false;
            }
            _matchEndVolume = endValue;
            _matchSoundLerp.StartLerp(duration);
        }

        [CoreRegisterEventHandler(typeof(ButtonClickEvent), false)]
        private void PlayButtonClick(object sender, EventArgs arg)
        {
            var btnEvent = arg as ButtonClickEvent;

            // Reads the cached flag, not PlayerPrefs.
            if (!_soundIsOn)
            { 
                return;
            }

            _lastButtonClickPlayTime = Time.time;
            // Only clicks that forbid a double click are dropped while the click source is
            // playing.
            if (_menuButtonClickAudioSource.isPlaying && !btnEvent.DoubleClickPossible)
                return;

            // Plays the source's own clip at twice its volume as a one-shot, so rapid clicks can
            // overlap.
            _menuButtonClickAudioSource.PlayOneShot(_menuButtonClickAudioSource.clip, 2f);
        }

        public class StopMusicEvent : CoreGameEvent
        {

        }

        public class PlayMusicEvent : CoreGameEvent
        {

        }

        public class PlayMatchMusicEvent : CoreGameEvent
        {

        }

        [CoreRegisterEventHandler(typeof(StopMusicEvent), false)]
        private void OnStopMusicEvent(object sender, EventArgs arg)
        {
            // Fades both music sources to silence over two seconds even when sound is off; the end
            // callbacks then pause them.
            MenuBackgroundVolumeTo(2.0f, 0.0f, force: true);
            MatchBackgroundVolumeTo(2.0f, 0, force: true);
        }

        [CoreRegisterEventHandler(typeof(PlayMusicEvent), false)]
        private void OnPlayMusicEvent(object sender, EventArgs arg)
        {
            // Menu music rises to 0.2 and match music falls to 0 over one second; with sound off
            // nothing changes.
            MenuBackgroundVolumeTo(1.0f, (float)0.2f);
            MatchBackgroundVolumeTo(1.0f, 0);
        }

        [CoreRegisterEventHandler(typeof(PlayMatchMusicEvent), false)]
        private void OnPlayMatchMusicEvent(object sender, EventArgs arg)
        {
            // The reverse of the menu cross-fade, with match music at 0.8.
            MenuBackgroundVolumeTo(1.0f, 0);
            MatchBackgroundVolumeTo(1.0f, (float)0.8f);
        }

        [CoreRegisterEventHandler(typeof(PlayMatchSoundEvent), false)]
        private void OnPlayMatchSoundEvent(object sender, EventArgs arg)
        {
            // Reads PlayerPrefs directly; for a delayed sound, the setting is checked only before
            // the delay starts.
            if (!SoundIsOn)
            {
                return;
            }

            var soundEvent = (arg as PlayMatchSoundEvent);
            if (soundEvent.Delay > 0)
            {
                // The closure keeps the event, so the clip is chosen when the delay ends.
                StartCoroutine(InvokeWithDelayCoroutine(() => { PlaySound(soundEvent); }, soundEvent.Delay));
            }
            else
            {
                PlaySound(soundEvent);
            }
        }

        /// <summary>
        /// Maps the sound type to its clip; any type not listed, the scored-set sound among them,
        /// plays _scoredSetClip.
        /// </summary>
        private void PlaySound(PlayMatchSoundEvent e)
        {
            AudioClip clip;
            switch (e.Sound)
            {
                case SoundType.Serve:
                    clip = _serveClip;
                    break;
                case SoundType.Attack:
                    clip = _attackClip;
                    break;
                case SoundType.BallBounceBottom:
                    clip = _ballBounceBottomClip;
                    break;
                case SoundType.BallBounceTop:
                    clip = _ballBounceTopClip;
                    break;
                case SoundType.Whistle:
                    clip = _whistleClip;
                    break;
                case SoundType.PointScored:
                    clip = _pointScoredClip;
                    break;
                case SoundType.LostPoint:
                    clip = _lostPointClip;
                    break;
                default:
                    clip = _scoredSetClip;
                    break;
            }

            // All match sounds share one source as one-shots, so they can overlap.
            _matchSoundsAudioSource.PlayOneShot(clip);
        }
    }
}
