/// <summary>
/// Something whose player inputs can be switched off, e.g. while paused.
/// </summary>
public interface IInputReceivable
{
    void EnableInputs();
    void DisableInputs();
}
