/*
 * Settings panel that sets its music and sound toggles from the controllers' current state on
 * enable, then sends each toggle's new state back when it is clicked.
 */
using UnityEngine;

public class MenuGameSettingsController : MonoBehaviour
{
	[SerializeField] private tk2dUIToggleButton _music;
	[SerializeField] private tk2dUIToggleButton _sound;
	[SerializeField] private MusicController _musicController;
	[SerializeField] private SoundController _soundController;
    
	private void OnEnable()
	{
		_music.IsOn = _musicController.IsMusicEnabled;
		_sound.IsOn = _soundController.IsSoundEnabled;
	}

	private void OnMusicClick()
	{
		// Passes the main-menu music along with the toggle state.
		_musicController.EnableMusic(_music.IsOn, Music.MainMenu);
	}
    
	private void OnSoundClick()
	{
		_soundController.EnableSound(_sound.IsOn);
	}

	private void OnClickClose()
	{
		gameObject.SetActive(false);
	}
}
