using UnityEngine;

/// <summary>
/// Collision calls a restart event.
/// </summary>
public class RestartTrigger : PlayerTrigger
{
    protected override void OnTriggered(PlayerController pc)
    {
        pc.FailAndRestart();
    }
}
