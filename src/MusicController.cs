/*
 * Plays main-menu or battle music on a required AudioSource and keeps an on/off setting in
 * PlayerPrefs under "Music". Turning music off sets the volume to zero and does not stop playback.
 * PlayMusic does nothing while music is off.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicController : MonoBehaviour
{
    [SerializeField]
    private AudioClip _mainMenuMusic;
    [SerializeField]
    private AudioClip _battleMusic;

    public bool IsMusicEnabled { get; private set; }

    private AudioSource _audioSource;

    private void Awake()
    {
        // GetString returns an empty string when the key is missing, so music defaults to on.
        var savedMusicSetting = PlayerPrefs.GetString("Music");

        // The value is written by bool.ToString, so it reads back as "True" or "False". Any other
        // stored text makes Convert.ToBoolean throw.
        IsMusicEnabled = string.IsNullOrEmpty(savedMusicSetting) ? true : Convert.ToBoolean(savedMusicSetting);

        _audioSource = GetComponent<AudioSource>();
        _audioSource.volume = IsMusicEnabled ? _audioSource.volume : 0.0f;
    }

    public void EnableMusic(bool on, Music music = Music.MainMenu)
    {
        // Music defaults to MainMenu, so enabling without naming a track sets the volume to 0.7,
        // even during battle. Playback is not restarted.
        _audioSource.volume = on ? GetMusicVolume(music) : 0.0f;
        IsMusicEnabled = on;

        PlayerPrefs.SetString("Music", IsMusicEnabled.ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Game returns 0.25 and MainMenu returns 0.7. Any other Music value returns full volume, 1.
    /// </summary>
    private float GetMusicVolume(Music music)
    {
        switch (music)
        {
            case Music.Game: return 0.25f;
            case Music.MainMenu: return 0.7f;
            default: return 1;
        }
    }

    public void PlayMusic(Music music)
    {
        if (!IsMusicEnabled)
        {
            return;
        }

        // Only Game selects the battle clip. Every other value plays the main-menu clip, though
        // its volume still comes from GetMusicVolume.
        AudioClip clip;
        switch (music)
        {
            case Music.Game:
                clip = _battleMusic;
                break;
            default:
                clip = _mainMenuMusic;
                break;
        }
        _audioSource.volume = GetMusicVolume(music);

        _audioSource.clip = clip;
        _audioSource.Play();
    }
}
