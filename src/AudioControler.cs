/*
 * Keeps one persistent FMOD music instance across scenes, created on first use from a Resources
 * prefab, and lets callers switch tracks, stop them and feed level progress into the music.
 */
using System;
using UnityEngine;

public class AudioControler : MonoBehaviour
{
    private static AudioControler m_instance;
    public static AudioControler instance
    {
        get
        {
            if (m_instance == null)
            {
                // The first access instantiates the prefab and marks it persistent, so later scene
                // loads reuse the same controller.
                m_instance = Instantiate(Resources.Load<AudioControler>("Audio/AudioManager"));
                DontDestroyOnLoad(m_instance.gameObject);
            }
            return m_instance;
        }
    }

    //Musiques
    FMOD.Studio.EventInstance m_curentMusic;
    FMOD.Studio.EventInstance m_curenAmbiance;
    String m_musicName;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }


    public void PlayMusic(String Music, int timeCode = 0)
    {
        if (m_curentMusic.isValid())
        {
            //if the song asked is the same as the current song, return
            if (string.Compare(m_musicName, Music) == 0)
            {
                return;
            }

            m_curentMusic.stop(0);
        }

        m_musicName = Music;

        m_curentMusic = FMODUnity.RuntimeManager.CreateInstance(Music);


        m_curentMusic.start();
    }

    public void StopMusic()
    {
        m_curentMusic.stop(0);
        // Clearing the name makes a later PlayMusic call with the same track start it again
        // instead of being ignored.
        m_musicName = string.Empty;
    }

    public void SetProgression(float progression)
    {
        // The progression value drives the event's Music_lvl parameter, which sets the music's
        // intensity.
        m_curentMusic.setParameterValue("Music_lvl", progression);
    }
}
