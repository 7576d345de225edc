/*
 * Persistent audio singleton that owns the music and effects sources and the clips other screens
 * play through it. Awake stores the music and sound preferences in PlayerPrefs with inverted
 * flags, 0 for on and 1 for off, so a missing key means on. It then applies them through SetMusic
 * and SetSounds. Callers pass soundFxVolume to PlayOneShot, and that is how muting the effects
 * takes effect.
 */
using UnityEngine;
using System.Collections;

public class AudioHandler : MonoBehaviour
{
	public static AudioHandler Instance;
	public AudioSource music;
	public AudioSource soundFx;

	public AudioClip jump;
	public AudioClip collectCoin;
	public AudioClip clearPlatform;
	public AudioClip lose;
	public AudioClip menuWhoosh;
	public AudioClip buttonClick;
	public AudioClip highScore;
	public AudioClip powerUp;
	public AudioClip characterOpen;
	public AudioClip coinDrop;
	public AudioClip highScoreFlurry;

	public bool gameMusicOn;
	public bool soundOn;

	public float soundFxVolume = 1;
	public float musicVolume = 1;

	void Awake()
	{
		// The object survives scene loads, and the most recent Awake overwrites Instance.
		DontDestroyOnLoad(gameObject);
		Instance = this;
		if (!PlayerPrefs.HasKey("SoundOn"))
		{
			PlayerPrefs.SetInt("SoundOn", 0);
		}
		if (!PlayerPrefs.HasKey("MusicOn"))
		{
			PlayerPrefs.SetInt("MusicOn", 0);
		}
		if (PlayerPrefs.GetInt("MusicOn") == 0)
		{
			SetMusic(true);
		}
		else
		{
			SetMusic(false);
		}
		if (PlayerPrefs.GetInt("SoundOn") == 0)
		{
			SetSounds(true);
		}
		else
		{
			SetSounds(false);
		}
	}

	public void MenuMusicPitch()
	{

	}

	public void StartGameMusicPitch()
	{

	}

	/// <summary>
	/// Lerps the pitch from its current value to the target over 0.5 seconds. The rate is 2 per
	/// second, so at 60 fps i grows by about 0.033 per frame and finishes after roughly 30 frames.
	/// </summary>
	IEnumerator ShiftMusicPitch(float targetPitch)
	{
		float i = 0;
		float time = 0.5f;
		float start = music.pitch;
		float end = targetPitch;
		float rate = 1 / time;
		while (i < 1)
		{
			i += Time.deltaTime * rate;
			music.pitch = Mathf.Lerp(start, end, i);
			yield return null;
		}
	}

	/// <summary>
	/// Performs the same glide over 2 seconds toward a random pitch between 0.97 and 1.04.
	/// </summary>
	IEnumerator ShiftMusicPitch()
	{
		float i = 0;
		float time = 2f;
		float start = music.pitch;
		float end = Random.Range(0.97f, 1.04f);
		float rate = 1 / time;
		while (i < 1)
		{
			i += Time.deltaTime * rate;
			music.pitch = Mathf.Lerp(start, end, i);
			yield return null;
		}
	}

	public void SetMusic(bool musicOn)
	{
		if (musicOn == true)
		{
			gameMusicOn = true;
			// Music "on" means 0.7 volume, not full volume.
			music.volume = 0.7f;
			PlayerPrefs.SetInt("MusicOn", 0);
		}
		else
		{
			gameMusicOn = false;
			music.volume = 0;
			PlayerPrefs.SetInt("MusicOn", 1);
		}
	}

	public void SetSounds(bool soundsOn)
	{
		if (soundsOn == true)
		{
			soundOn = true;
			soundFxVolume = 1;
			PlayerPrefs.SetInt("SoundOn", 0);
		}
		else
		{
			soundOn = false;
			// Only the shared volume value changes here. Callers that pass soundFxVolume to
			// PlayOneShot go silent.
			soundFxVolume = 0;
			PlayerPrefs.SetInt("SoundOn", 1);
		}
	}
}
