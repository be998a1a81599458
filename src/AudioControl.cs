/*
 * Fades the music source (sources[0]) and ambient source (sources[1]) in and out toward volumes
 * saved in PlayerPrefs. It also plays click and pickup sounds and applies slider changes. Update
 * runs at most one fade per frame, and fade-in takes priority.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioControl : MonoBehaviour
{
	public AudioSource[] sources;
	bool fadeIN = false;
	bool fadeOUT = false;
	public AudioSource UIsource;
	public AudioSource pickupSource;
	public Slider musicSlider;
	public Slider ambientSlider;
	float musicVolume;
	float ambientVolume;
	float elapsedFadeTime;

    // Start is called before the first frame update
    void Start()
    {
		// Both saved volumes default to 1 when no value is stored.
		musicVolume = PlayerPrefs.GetFloat("music", 1.0f);
		ambientVolume = PlayerPrefs.GetFloat("ambient", 1.0f);
		sources[0].volume = 0.0f;
		sources[1].volume = 0.0f;
		// elapsedFadeTime starts at its default 0, so the first fade-in needs no reset.
		fadeIN = true;
    }

    // Update is called once per frame
    void Update()
    {
		if (fadeIN)
			VolumeFadeIn();
		else if (fadeOUT)
			VolumeFadeOut();
    }
	
	public void FadeVolumeIn() {
		fadeIN = true;
		fadeOUT = false;
		elapsedFadeTime = 0;
	}
	
	void VolumeFadeIn()
	{
		sources[0].volume = Mathf.Lerp(sources[0].volume, musicVolume, elapsedFadeTime);
		sources[1].volume = Mathf.Lerp(sources[1].volume, ambientVolume, elapsedFadeTime);
		// t grows by half the frame time, so it reaches 1 after about two seconds. Lerp then lands
		// exactly on the target.
		elapsedFadeTime += Time.deltaTime * 0.5f;
		
		// With music at 0 the music check would pass at once, so completion is judged on the
		// ambient source instead.
		if (musicVolume != 0.0f)
			{
				if (sources[0].volume == musicVolume)
				{
						sources[0].volume = musicVolume;
						sources[1].volume = ambientVolume;
						fadeIN = false;
				}
			}
		else
			{
				if (sources[1].volume == ambientVolume)
				{
						sources[0].volume = musicVolume;
						sources[1].volume = ambientVolume;
						fadeIN = false;
				}
			}
	}
	
	public void FadeVolumeOut() {
		fadeOUT = true;
	}
		
	void VolumeFadeOut()
	{
		// Using the frame time as t moves each volume a small fraction of the way to zero every
		// frame. This gives a slowing, exponential-like fade.
		sources[0].volume = Mathf.Lerp(sources[0].volume, 0.0f, Time.deltaTime);
		sources[1].volume = Mathf.Lerp(sources[1].volume, 0.0f, Time.deltaTime);
		// The exponential-like fade never reaches zero by itself, so once the music drops to 0.02
		// both sources are snapped to 0.
		if (sources[0].volume <= 0.02f)
		{
			sources[0].volume = 0.0f;
			sources[1].volume = 0.0f;
			fadeOUT = false;
		}
	}
		
	public void ClickSound()
	{
		UIsource.Play();
	}
	public void PickupSound()
	{
		pickupSource.Play();
	}

	/// <summary>
	/// Writes the slider value to the live source, to the fade target and to PlayerPrefs, so later
	/// fades and sessions use it.
	/// </summary>
	public void SetMusicVolume()
	{
		sources[0].volume = musicSlider.value;
		musicVolume = musicSlider.value;
		PlayerPrefs.SetFloat("music", musicSlider.value);
	}
	
	public void SetAmbientVolume()
	{
		sources[1].volume = ambientSlider.value;
		ambientVolume = ambientSlider.value;
		PlayerPrefs.SetFloat("ambient", ambientSlider.value);
	}
}
