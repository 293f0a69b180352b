/*
 * Mutes or unmutes the attached AudioSource according to the player's sound and music settings,
 * treating the clip as either a sound or music. Each instance adds itself to a list on UISystem at
 * Start and removes itself on destroy, so code holding that list can reach every live instance.
 * ChangeSetting picks the path, and ChangeSound and ChangeMusic apply the PlayerStatus flags,
 * where 0 means on. When an AudioListener sits on the same object, music is switched off by
 * stopping playback and moving the clip into m_AudioClip, and switched back on by restoring that
 * clip and playing it.
 */
using UnityEngine;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine.UI;
using System;

[RequireComponent(typeof(AudioSource))]
public class AudioSourceData : MonoBehaviour
{
    /// <summary>
    /// Auto decides by clip length against m_fLength, while Sound and Music force the choice.
    /// </summary>
    public enum Type
    {
        Auto,
        Sound,
        Music
    }

    //類別
    public Type m_Type = Type.Auto;
    //AudioSource
    private AudioSource m_AudioSource;
    /// <summary>
    /// Keeps the clip taken off the AudioSource while music is off, so ChangeMusic can put it back
    /// later.
    /// </summary>
    private AudioClip m_AudioClip;
    //自動音演 長度
    public float m_fLength = 10;

    void Awake()
    {
        m_AudioSource = gameObject.GetComponent<AudioSource>();
    }

    // Use this for initialization
    void Start()
    {
        ChangeSetting();
        UISystem uiSystem = Game.UI.Get<UISystem>();
        if (uiSystem != null)
            uiSystem.m_AudioSourceDataList.Add(this);
    }

    public void ChangeSetting()
    {
        if (m_Type == Type.Auto)
        {
            // In Auto with no clip assigned, the sound path is used.
            if (m_AudioSource.clip != null && m_AudioSource.clip.length > m_fLength)
                ChangeMusic();
            else
                ChangeSound();
        }
        else if (m_Type == Type.Sound)
            ChangeSound();
        else
            ChangeMusic();
    }

    public void ChangeSound()
    {
        // A missing PlayerStatus instance mutes the source, just as a nonzero status does.
        if (PlayerStatus.m_Instance != null && PlayerStatus.m_Instance.m_iSoundStatus == 0)
            m_AudioSource.mute = false;
        else
            m_AudioSource.mute = true;
    }

    public void ChangeMusic()
    {
        AudioListener audioListener = gameObject.GetComponent<AudioListener>();
        // With a listener present, music is switched by detaching and reattaching the clip instead
        // of muting; without one, it is muted like a sound.
        if (audioListener != null)
        {
            if (PlayerStatus.m_Instance != null && PlayerStatus.m_Instance.m_iMusicStatus == 0)
            {
                // A clip is restored only if it was taken off earlier; a clip that is already
                // assigned is left alone.
                if (m_AudioSource.clip == null)
                {
                    m_AudioSource.clip = m_AudioClip;
                    m_AudioClip = null;
                    m_AudioSource.Play();
                }
            }
            else
            {
                if (m_AudioSource.clip != null)
                {
                    m_AudioSource.Stop();
                    m_AudioClip = m_AudioSource.clip;
                    m_AudioSource.clip = null;
                    // The type is pinned to Music here because, with the clip removed, Auto would
                    // send later calls to ChangeSound, and the parked clip would never come back.
                    m_Type = Type.Music;
                }
            }
        }
        else
        {
            if (PlayerStatus.m_Instance != null && PlayerStatus.m_Instance.m_iMusicStatus == 0)
                m_AudioSource.mute = false;
            else
                m_AudioSource.mute = true;
        }
    }

    void OnDestroy()
    {
        // Unregistering keeps destroyed instances out of the UISystem list.
        UISystem uiSystem = Game.UI.Get<UISystem>();
        if (uiSystem != null)
            uiSystem.m_AudioSourceDataList.Remove(this);
        m_AudioSource.clip = null;
        m_AudioClip = null;
    }
}
