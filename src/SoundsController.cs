using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the music and the game sounds at the volumes the player chose in the options; a volume
/// of 0 mutes that group.
/// </summary>
public class SoundsController : MonoBehaviour
{
	public AudioSource music;
	public AudioSource clickSound;
	public AudioSource partChangeSound;
	public Toggle MusicOption, SoundsOption;

	public float musicVolume = 1f;
	public float soundsVolume = 1f;

	private static SoundsController _instance;
	public static SoundsController Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType<SoundsController>();
			}
			return _instance;
		}
	}

	public void SetSounds(float musicVol, float soundsVol)
	{
		musicVolume = musicVol;
		soundsVolume = soundsVol;

		music.volume = musicVolume;
		music.mute = musicVolume == 0;
		clickSound.volume = soundsVolume;
		clickSound.mute = soundsVolume == 0;
		partChangeSound.volume = soundsVolume;
		partChangeSound.mute = soundsVolume == 0;

		// Keeps the option toggles in step with a loaded setting; a toggle that already matches
		// raises no change.
		MusicOption.isOn = musicVolume > 0;
		SoundsOption.isOn = soundsVolume > 0;
	}

	//Option toggles-------------

	public void ToggleMusic(bool isOn)
	{
		SetSounds(isOn ? 1f : 0f, soundsVolume);
	}

	public void ToggleSounds(bool isOn)
	{
		SetSounds(musicVolume, isOn ? 1f : 0f);
	}

	public void PlayClickSound()
	{
		clickSound.Play();
	}

	public void PlayPartChangeSound()
	{
		partChangeSound.Play();
	}
}
