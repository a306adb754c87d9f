/*
 * Drives an exposed AudioMixer volume parameter from the attached Slider and keeps it in
 * PlayerPrefs between sessions. Start subscribes SetVolume, then restores the saved decibel value
 * into the mixer and the saved slider position into the slider. SetVolume turns the linear slider
 * value into decibels and stores both numbers.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class VolumeSlider : MonoBehaviour
{
    [Tooltip("Audio Mixer -> Exposed Parameters")]
    [SerializeField] private string mixerVolumeExposedParameter = "MasterVolume";
    [SerializeField] private AudioMixer audioMixer;
    private Slider volumeSlider;

    void Awake()
    {
        volumeSlider = GetComponent<Slider>();
    }

    private void Start() {
        if (volumeSlider != null)
        {
            volumeSlider.onValueChanged.AddListener(SetVolume);
        }

        if (PlayerPrefs.HasKey("Settings_" + mixerVolumeExposedParameter))
        {
            audioMixer.SetFloat(mixerVolumeExposedParameter, PlayerPrefs.GetFloat("Settings_" + mixerVolumeExposedParameter));
            volumeSlider.value = PlayerPrefs.GetFloat("SettingSlider_" + mixerVolumeExposedParameter);
        }
    }

    public void SetVolume(float sliderValue)
    {
        // Values at or below 0.001 map to -80 dB, the mixer's floor, instead of taking the
        // logarithm, which would be negative infinity at 0.
        if (sliderValue <= 0.001f) {
            audioMixer.SetFloat(mixerVolumeExposedParameter, -80);
            PlayerPrefs.SetFloat("Settings_" + mixerVolumeExposedParameter, -80);
        }
        else
        {
            // Linear to decibels: 1 gives 0 dB, 0.5 gives about -6 dB, and 0.1 gives -20 dB.
            float valueDb = Mathf.Log10(sliderValue) * 20;
            audioMixer.SetFloat(mixerVolumeExposedParameter, valueDb);
            PlayerPrefs.SetFloat("Settings_" + mixerVolumeExposedParameter, valueDb);
        }
        PlayerPrefs.SetFloat("SettingSlider_" + mixerVolumeExposedParameter, volumeSlider.value);
    }
    
    private void OnDestroy()
    {
        if (volumeSlider != null)  
        {
            volumeSlider.onValueChanged.RemoveListener(SetVolume);
        }
    }
}
