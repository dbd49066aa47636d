using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Managing settings for volume controls in the Main Menu
/// </summary>
public class VolumeSettings : MonoBehaviour
{
    /// <summary>
    /// Each key is used both as the PlayerPrefs key and as the exposed mixer parameter name.
    /// </summary>
    readonly string MASTER_KEY = "MASTER_VOL";
    readonly string MUSIC_KEY = "MUSIC_VOL";
    readonly string SFX_KEY = "SFX_VOL";

    readonly float DEFAULT_VOLUME = 0.6f;

    public AudioMixer audioMixer;

    public Slider masterSlider;
    public Slider musicSlider;
    public Slider sfxSlider;

    /// <summary>
    /// Saved volumes reach the mixer only once a scene containing this component starts.
    /// </summary>
    private void Start()
    {
        SetSliders();
    }

    void SetSliders()
    {
        float vol = PlayerPrefs.GetFloat(MASTER_KEY, DEFAULT_VOLUME);
        // Sliders use 0 to 100, while prefs and the mixer math use 0 to 1.
        masterSlider.value = vol * 100;
        // Converts linear volume to decibels as 20·log10(v). For example, 0.6 gives about −4.4 dB
        // and 1 gives 0.01. Volume is floored at 0.0001, about −80 dB, as Log10(0) is negative
        // infinity.
        audioMixer.SetFloat(MASTER_KEY, 0.01f + (Mathf.Log10(Mathf.Max(vol, 0.0001f)) * 20));

        vol = PlayerPrefs.GetFloat(MUSIC_KEY, DEFAULT_VOLUME);
        musicSlider.value = vol * 100;
        audioMixer.SetFloat(MUSIC_KEY, 0.01f + (Mathf.Log10(Mathf.Max(vol, 0.0001f)) * 20));

        vol = PlayerPrefs.GetFloat(SFX_KEY, DEFAULT_VOLUME);
        sfxSlider.value = vol * 100;
        audioMixer.SetFloat(SFX_KEY, 0.01f + (Mathf.Log10(Mathf.Max(vol, 0.0001f)) * 20));
    }

    /// <summary>
    /// EVENT CALLS FROM THE SLIDERS
    /// </summary>
    public  void UpdateMasterVol()
    {
        float vol = masterSlider.value / 100;
        PlayerPrefs.SetFloat(MASTER_KEY, vol);
        audioMixer.SetFloat(MASTER_KEY, 0.01f + (Mathf.Log10(Mathf.Max(vol, 0.0001f)) * 20));
    }

    public void UpdateMusicVol()
    {
        float vol = musicSlider.value / 100;
        PlayerPrefs.SetFloat(MUSIC_KEY, vol);
        audioMixer.SetFloat(MUSIC_KEY, 0.01f + Mathf.Log10(Mathf.Max(vol, 0.0001f)) * 20);
    }

    public void UpdateSFXVol()
    {
        float vol = sfxSlider.value / 100;
        PlayerPrefs.SetFloat(SFX_KEY, vol);
        audioMixer.SetFloat(SFX_KEY, 0.01f + (Mathf.Log10(Mathf.Max(vol, 0.0001f)) * 20));
    }
}
