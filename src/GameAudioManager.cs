/*
 * Keeps the sound and music switches in PlayerPrefs, on by default, and reads them on every
 * access. Each sound checks its switch when it plays. Disabling stops the current sound or music
 * at once, and enabling music starts the looping main track.
 */
using UnityEngine;

/// <summary>Sounds and music, each switched on and off and saved; sounds play only while enabled.</summary>
public class GameAudioManager : MonoBehaviour
{
    const string SoundsKey = "audio_sounds";
    const string MusicsKey = "audio_musics";

    public static GameAudioManager Instance { get; private set; }

    [SerializeField] AudioSource soundSource;
    [SerializeField] AudioSource musicSource;

    /// <summary>
    /// Any stored value other than 1 counts as off.
    /// </summary>
    public bool SoundsEnabled { get { return PlayerPrefs.GetInt(SoundsKey, 1) == 1; } }
    public bool MusicsEnabled { get { return PlayerPrefs.GetInt(MusicsKey, 1) == 1; } }

    void Awake()
    {
        Instance = this;
        musicSource.clip = new AudioClip("music_main");
        musicSource.loop = true;
    }

    public void PlaySound(string name, float volume)
    {
        if (SoundsEnabled)
        {
            // A one-shot sound plays over the source without replacing its clip, unlike the
            // looping overload below.
            soundSource.PlayOneShot(new AudioClip(name), volume);
        }
    }

    public void PlaySound(string name, bool loop)
    {
        if (SoundsEnabled)
        {
            soundSource.clip = new AudioClip(name);
            soundSource.loop = loop;
            soundSource.Play();
        }
    }

    public void EnableSounds()
    {
        // Nothing restarts here; the next PlaySound call is the first to play.
        PlayerPrefs.SetInt(SoundsKey, 1);
    }

    public void DisableSounds()
    {
        PlayerPrefs.SetInt(SoundsKey, 0);
        soundSource.Stop();
    }

    public void EnableMusics()
    {
        PlayerPrefs.SetInt(MusicsKey, 1);
        musicSource.Play();
    }

    public void DisableMusics()
    {
        PlayerPrefs.SetInt(MusicsKey, 0);
        musicSource.Stop();
    }
}
