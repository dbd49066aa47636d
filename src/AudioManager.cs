using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Simple audio manager
/// 
/// Just plays music
/// 
/// Provides a way to add SFX later if needed
/// </summary>
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// SINGLETON
    /// </summary>
    private static AudioManager instance;
    /// <summary>
    /// Searches the scene if this is accessed before any Awake has registered an instance.
    /// </summary>
    public static AudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = SetSingleton();
            }
            return instance;
        }
    }

    [Header("References")]
    public AudioSource musicSource;
    public AudioSource miscSFXSource;

    public AudioClip buttonClick;

    /// <summary>
    /// MONOBEHAVIOURS
    /// </summary>
    private void Start()
    {
        musicSource.Play();
    }

    public void PlayButtonClick()
    {
        miscSFXSource.PlayOneShot(buttonClick);
    }

    /// <summary>
    /// SINGLETON LOGIC
    /// </summary>
    private void Awake()
    {
        
        // A copy arriving with a reloaded scene is destroyed, so the kept instance's music carries
        // on without restarting.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
        }
        else 
        {
            // DontDestroyOnLoad only applies to root objects, so the object is unparented first.
            transform.SetParent(null);
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    static AudioManager SetSingleton()
    {
        return FindObjectOfType<AudioManager>();
    }
}
