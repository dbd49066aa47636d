/*
 * Keeps the set of learned kanji as a plain text file in Application.persistentDataPath, one
 * KanjiPhrase per line. On Awake, Load first builds a lookup from each kanjiList prefab's
 * KanjiTile phrase to that prefab. It then rebuilds learnedDictionary by passing every saved line
 * through the lookup. Save writes learnedDictionary's keys back out.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class Jisho : MonoBehaviour, ILoadable, ISaveable
{
    public GameObject[] kanjiList;

    readonly string fileName = "learnedKanji.kanji";
    private Dictionary<string, GameObject> lookupDictionary; // Temporary buffer
    private Dictionary<string, GameObject> learnedDictionary; // Needs to save


    private void Awake()
    {
        Load();
    }



    public void Save()
    {
        string path = Application.persistentDataPath + "/" + fileName;
        if (File.Exists(path) == false)
        {
            File.Create(path).Dispose();
        }

        string writeToFileBuffer = "";
        foreach (string key in learnedDictionary.Keys)
        {
            // Each key ends with a newline; File.ReadLines yields no empty line after the final
            // one, so the file round-trips.
            writeToFileBuffer += key + System.Environment.NewLine;
        }
        File.WriteAllText(path, writeToFileBuffer);
    }

    public void Load()
    {
        SetupHashmap();
        string path = Application.persistentDataPath + "/" + fileName;
        learnedDictionary = new Dictionary<string, GameObject>();
        if (File.Exists(path))
        {
            string[] kanjiGet = File.ReadLines(path).ToArray();
            foreach (string kanji in kanjiGet)
            {
                // Each saved line must match a phrase in kanjiList and appear once, otherwise the
                // indexer or Add throws.
                learnedDictionary.Add(kanji, lookupDictionary[kanji]);
            }
        }
    }

    private void SetupHashmap()
    {
        lookupDictionary = new Dictionary<string, GameObject>();
        foreach (GameObject kanji in kanjiList)
        {
            // Two prefabs with the same phrase make Add throw.
            lookupDictionary.Add(kanji.GetComponent<KanjiTile>().KanjiPhrase, kanji);
        }
    }

}
