/// <summary>
/// Static store of the completed-level count, shared across scenes.
/// </summary>
public class GameData
{
    public static int levelsCompleted;
}
