/*
 * Plays soundClip on the required AudioSource whenever an onSingnal message arrives. Awake finds
 * m_audio unset, so the source is fetched on the first signal.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoumdCmp : MonoBehaviour
{
    public AudioClip soundClip;
    AudioSource m_audio;

    void Awake()
    {
        if (m_audio && soundClip)
        {
            m_audio.clip = soundClip;
        }
    }

    void onSingnal()
    {
        if (null == m_audio) m_audio = GetComponent<AudioSource>();
        m_audio.clip = soundClip;
        m_audio.Play();
    }
}
