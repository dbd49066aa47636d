/*
 * Keeps GameData.levelsCompleted in a tagged text line in the persistent data folder. Start loads
 * it, and SaveFile writes it back. Loading scans every line and takes the number after the tag.
 */
using System.IO;
using UnityEngine;

public class DataSaver : MonoBehaviour
{
    private readonly string fileName = "PinguData";
    private readonly string fileSuffix = ".data";

    private readonly string tag_levelsCompleted = "LEVELS COMPLETED: ";

    private void Start()
    {
        LoadFile();
    }

    public void SaveFile()
    {
        string path = Application.persistentDataPath + "/" + fileName + fileSuffix;
        Debug.Log(path);

        FileStream file;
        if (File.Exists(path))
        {
            file = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
        }
        else
        {
            file = File.Create(path);
        }

        StreamWriter sw = new StreamWriter(file);
        // Writes one line, such as the tag followed by 12, which ParseFile reads back.
        sw.WriteLine(tag_levelsCompleted + GameData.levelsCompleted);
        sw.Close();
    }

    public void LoadFile()
    {
        string path = Application.persistentDataPath + "/" + fileName + fileSuffix;
        if (File.Exists(path))
        {
            ParseFile(path);
        }
        else
        {
            Debug.Log("File " + fileName + " does not exist");
        }
    }

    private void ParseFile(string path)
    {
        StreamReader sr = new StreamReader(path);

        while (!sr.EndOfStream)
        {
            string line = sr.ReadLine();
            if (line.StartsWith(tag_levelsCompleted))
            {
                string num = line;
                // Substring starts one character before the tag ends, at its trailing space, so
                // the text kept is for example " 12"; int.TryParse accepts the leading whitespace.
                num = num.Substring(tag_levelsCompleted.Length - 1, num.Length - (tag_levelsCompleted.Length-1));

                int readNum = 0;
                // On unparsable text TryParse leaves readNum at 0, so levelsCompleted becomes 0; a
                // later matching line overrides an earlier one.
                int.TryParse(num, out readNum);
                GameData.levelsCompleted = readNum;

                Debug.Log("Levels completed from file: " + readNum);
            }
        }

        sr.Close();
    }
}
