using UnityEngine;

/// <summary>
/// Plays the win sound.
/// </summary>
public class LevelEnd : PlayerTrigger
{
    [Header("Audio")]
    public AudioSource winSource;

    /// <summary>
    /// Touching the trigger wins the level, then the win sound plays from this object.
    /// </summary>
    protected override void OnTriggered(PlayerController pc)
    {
        pc.Win();
        winSource.Play();
    }
}
