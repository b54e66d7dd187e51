/*
 * Plays background music and sound through one shared MonoBehaviour. Awake stores the static
 * instance, makes sure two AudioSources exist, records their starting volumes as base levels and
 * loads the first music clip. The static PlayMusic and PlaySound calls turn a source on or off and
 * start a BeginAudioPlay coroutine, keeping its enumerator so a later call can stop it. That
 * coroutine waits, plays, and when looping schedules the next copy of itself. The static methods
 * depend on Awake having run, since they go through i.
 */
using System.Collections;
using UnityEngine;

public class SMusicController : MonoBehaviour
{
    public static SMusicController i;
    /// <summary>
    /// Reset to 1 in Awake; BeginAudioPlay multiplies every volume it sets by this value.
    /// </summary>
    public static float GolbalVolumn = 1;

    public AudioClip soundClip;
    public AudioClip[] musicClip;
    public AudioSource musicAudio;
    public AudioSource soundAudio;

    /// <summary>
    /// Chooses the loop timing in BeginAudioPlay. Mode 1 waits for the whole clip and moves through
    /// musicClip in turn, while mode 0 waits 80% of the remaining time.
    /// </summary>
    public int mode;
    private int index;

    void Awake()
    {
        i = this;
        GolbalVolumn = 1;
        if (null == this.musicAudio)
        {
            musicAudio = this.gameObject.AddComponent<AudioSource>();
        }
        musicAudio.playOnAwake = false;
        musicAudio.loop = false;
        // The source's starting volume becomes the base for music. For example, a base of 0.5 and
        // a requested 0.8 give 0.4, before GolbalVolumn is applied. It is recorded only here, so
        // later volume changes do not build on each other.
        musicVolumn = musicAudio.volume;
        // index starts at 0, so musicClip needs at least one entry when Awake runs.
        musicAudio.clip = musicClip[index];

        if (null == this.soundAudio)
        {
            soundAudio = this.gameObject.AddComponent<AudioSource>();
        }
        soundAudio.playOnAwake = false;
        soundAudio.loop = false;
        soundVolumn = soundAudio.volume;
        soundAudio.clip = soundClip;

        // Parented to the main camera at its origin so the sources move with it. If there is no
        // main camera, the object stays where it is.
        if (null != Camera.main)
        {
            this.transform.parent = Camera.main.transform;
            this.transform.localPosition = Vector3.zero;
        }
    }

    private float musicVolumn = 1;
    private float soundVolumn = 1;
    private IEnumerator musicPlay;
    private IEnumerator soundPlay;
    static public void PlayMusic(bool bPlay, float volumn, float delay = 0, bool bLoop = true, float loopDelay = 0, bool bReplay = false)
    {
        // Passing false disables the source, stops the stored coroutine and stops the clip.
        i.musicAudio.enabled = bPlay;
        volumn *= i.musicVolumn;
        if (i.musicAudio.enabled)
        {
            // If music is already playing, only bReplay restarts it; otherwise a fresh coroutine
            // replaces the stored one.
            if (i.musicAudio.isPlaying)
            {
                if (bReplay)
                {
                    i.StopCoroutine(i.musicPlay);
                    i.StartCoroutine(i.musicPlay = i.BeginAudioPlay(i.musicAudio, volumn, delay, bLoop, loopDelay, bReplay));
                }
            }
            else
            {
                i.StopCoroutine(i.musicPlay);
                i.StartCoroutine(i.musicPlay = i.BeginAudioPlay(i.musicAudio, volumn, delay, bLoop, loopDelay, bReplay));
            }
        }
        else
        {
            i.StopCoroutine(i.musicPlay);
            i.musicAudio.Stop();
        }
    }

    public static void PlaySound(bool bPlay, float volumn, float delay = 0, bool bLoop = false, float loopDelay = 0, bool bReplay = false)
    {
        // The NGUI sound volume and the players' sounds on any GameMaster are switched on or off
        // with bPlay in every case.
        if (bPlay)
        {
            NGUITools.soundVolume = 1;
        }
        else
        {
            NGUITools.soundVolume = 0;
        }

        if (null != GameMaster.Instance)
        {
            GameMaster.Instance.EnablePlayersSound(bPlay);
        }

        // When an FPSGamemaster exists, the local sound source is left alone, and the volume,
        // delay and loop arguments have no effect.
        if (null != FPSGamemaster.Instance)
        {
            FPSGamemaster.Instance.EnablePlayersSound(bPlay);
        }
        else
        {
            i.soundAudio.enabled = bPlay;
            if (i.soundAudio.enabled)
            {
                if (i.soundAudio.isPlaying)
                {
                    if (bReplay)
                    {
                        i.StopCoroutine(i.soundPlay);
                        i.StartCoroutine(i.soundPlay = i.BeginAudioPlay(i.soundAudio, volumn, delay, bLoop, loopDelay, bReplay));
                    }
                }
                else
                {
                    i.StopCoroutine(i.soundPlay);
                    i.StartCoroutine(i.soundPlay = i.BeginAudioPlay(i.soundAudio, volumn, delay, bLoop, loopDelay, bReplay));
                }
            }
            else
            {
                i.StopCoroutine(i.soundPlay);
                i.soundAudio.Stop();
            }
        }
    }

    IEnumerator BeginAudioPlay(AudioSource audioSource, float volumn, float delay = 0, bool bLoop = false, float loopDelay = 0, bool bReplay = false)
    {
        // The same delay is waited again at the start of every loop pass, because each pass calls
        // this coroutine anew.
        yield return new WaitForSeconds(delay);
        if (audioSource.enabled)
        {
            audioSource.volume = GolbalVolumn * volumn;
            if (audioSource.isPlaying)
            {
                if (bReplay)
                {
                    audioSource.Stop();
                }
                audioSource.Play();
            }
            else
            {
                audioSource.Play();
            }
        }
        if (bLoop && audioSource.enabled)
        {
            if (mode == 1)
            {
                // Mode 1 waits out the rest of the clip and then loopDelay. For music it then
                // moves to the next clip and wraps around, so with 3 clips index 2 becomes 0; the
                // sound source replays its single clip.
                yield return new WaitForSeconds(audioSource.clip.length - audioSource.time);
                yield return new WaitForSeconds(loopDelay);
                if (audioSource == musicAudio)
                {
                    index = (++index) % musicClip.Length;
                    if (index > musicClip.Length - 1)
                    {
                        index = 0;
                    }
                    musicAudio.clip = musicClip[index];
                }
            }
            else if (mode == 0)
            {
                // Mode 0 waits only 80% of the remaining time, for example 8 seconds of a
                // 10-second clip, and then loopDelay. The next pass therefore begins while the
                // clip may still be playing.
                yield return new WaitForSeconds((audioSource.clip.length - audioSource.time) * 0.8f);
                yield return new WaitForSeconds(loopDelay);
            }

            IEnumerator next = i.BeginAudioPlay(audioSource, volumn, delay, bLoop, loopDelay, bReplay);
            // The new enumerator replaces the stored one, so a later StopCoroutine in PlayMusic or
            // PlaySound stops the current pass of the chain rather than one that has already
            // ended.
            if (audioSource == musicAudio) musicPlay = next; else soundPlay = next;
            i.StartCoroutine(next);
        }
    }
}
