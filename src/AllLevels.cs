/*
 * Holds the ordered level list as an asset and finds the level after a given one, returning null
 * for the last or an unlisted level.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "KanjiAdventure/LevelCollection")]
public class AllLevels : ScriptableObject
{
    public LevelAsset[] levels;

    public LevelAsset GetNextLevel(LevelAsset la)
    {
        for (int i = 0; i < levels.Length; i++)
        {
            if(levels[i] == la)
            {
                if (i < levels.Length-1)
                    return levels[i + 1];
            }
        }

        return null;
    }
}
