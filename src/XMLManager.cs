/*
 * Keeps one persistent leaderboard object across scenes and stores its scores as XML under the
 * persistent data path. Saving overwrites the file with the given list; loading reads it back,
 * keeps the ten best and rewrites the file when it held more. Both log errors instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

public class XMLManager : MonoBehaviour
{
    public static XMLManager instance;
    public Leaderboard leaderboard;

    void Awake()
    {
        // The first instance survives scene loads; any later copy destroys itself.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void SaveScores(List<HighScoreEntry> scoresToSave)
{
    try
    {
        leaderboard.list = scoresToSave;
        XmlSerializer serializer = new XmlSerializer(typeof(Leaderboard));
        string directoryPath = Path.GetDirectoryName(Application.persistentDataPath + "/HighScores/highscores.xml");
        
        if (!Directory.Exists(directoryPath))
        {
            Directory.CreateDirectory(directoryPath);
        }

        // FileMode.Create truncates an existing file, so the list passed in replaces the stored
        // one entirely.
        using (FileStream stream = new FileStream(Application.persistentDataPath + "/HighScores/highscores.xml", FileMode.Create))
        {
            serializer.Serialize(stream, leaderboard);
        }
    }
    catch (Exception e)
    {
        Debug.LogError("Erreur lors de la sauvegarde des scores : " + e.Message);
    }
}

public List<HighScoreEntry> LoadScores()
{
    try
    {
        if (File.Exists(Application.persistentDataPath + "/HighScores/highscores.xml"))
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Leaderboard));
            using (FileStream stream = new FileStream(Application.persistentDataPath + "/HighScores/highscores.xml", FileMode.Open))
            using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                leaderboard = serializer.Deserialize(reader) as Leaderboard;
            }
        }
        else
        {
            leaderboard = new Leaderboard();
        }

        // Trims only lists over ten: 13 entries are sorted by descending score and the last 3
        // removed. Shorter lists come back in stored order.
        if (leaderboard.list != null && leaderboard.list.Count > 10)
        {
            leaderboard.list.Sort((x, y) => y.score.CompareTo(x.score));
            leaderboard.list.RemoveRange(10, leaderboard.list.Count - 10);
            SaveScores(leaderboard.list);
        }
    }
    catch (Exception e)
    {
        // Any error, including a file that does not deserialize to a Leaderboard, ends with an
        // empty leaderboard.
        Debug.LogError("Erreur lors du chargement des scores : " + e.Message);
        leaderboard = new Leaderboard();
    }

    return leaderboard.list;
}
}

[Serializable]
public class Leaderboard
{
    public List<HighScoreEntry> list = new List<HighScoreEntry>();
}

public class HighScoreEntry
{
    public string name;
    public int score;
}
