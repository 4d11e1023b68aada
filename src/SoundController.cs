/*
 * Plays game sounds and chat phrases on the object's single AudioSource, so a new clip cuts off
 * the one playing. Both PlaySound and SayPhrase go through Play, which does nothing while sound is
 * off. Awake must run before any call, because it reads the on/off setting from PlayerPrefs key
 * "Sound" and finds the AudioSource; EnableSound writes that setting back.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundController : MonoBehaviour
{
    /// <summary>
    /// Clips by Sound value and by ChatPhrase value; a missing clip is only logged.
    /// </summary>
    [SerializeField]
    private AudioClip[] _sounds;
    [SerializeField]
    private AudioClip[] _phrases;

    public bool IsSoundEnabled { get; private set; }

    private AudioSource _audioSource;

    private void Awake()
    {
        var savedSoundSetting = PlayerPrefs.GetString("Sound");

        // With no saved value, sound is on; otherwise the "True" or "False" that EnableSound saved
        // is read back.
        IsSoundEnabled = string.IsNullOrEmpty(savedSoundSetting) ? true : Convert.ToBoolean(savedSoundSetting);

        _audioSource = GetComponent<AudioSource>();
    }

    public void EnableSound(bool on)
    {
        IsSoundEnabled = on;

        PlayerPrefs.SetString("Sound", IsSoundEnabled.ToString());
        PlayerPrefs.Save();
    }

    public void PlaySound(Sound sound, ArrowType arrowType)
    {
        // arrowType only goes into the log line; the clip depends on the sound alone.
        Play(_sounds, (int)sound, "Sound: " + sound + " (" + arrowType + ")");
    }

    public void SayPhrase(ChatPhrase phrase)
    {
        Play(_phrases, (int)phrase, "Phrase: " + phrase);
    }

    private void Play(AudioClip[] clips, int index, string description)
    {
        if (!IsSoundEnabled)
        {
            return;
        }

        Debug.Log(description);

        if (index >= clips.Length || clips[index] == null)
        {
            return;
        }
        _audioSource.clip = clips[index];
        _audioSource.Play();
    }
}
