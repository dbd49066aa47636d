using UnityEngine;

/// <summary>
/// Scene calls load asset data containing name/icon/etc.
/// </summary>
[CreateAssetMenu(menuName = "KanjiAdventure/LevelAsset")]
public class LevelAsset : ScriptableObject
{
    public string levelName;
    /// <summary>
    /// Passed to SceneManager.LoadScene, so it must name a scene in the build.
    /// </summary>
    public string sceneName;
    public Sprite levelSnapshot;
}
