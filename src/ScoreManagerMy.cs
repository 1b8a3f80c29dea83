/*
 * Keeps per-level play statistics as one persistent singleton that survives scene loads. Taps are
 * counted per resource type and tool work per machine type. It also holds the done flags, the
 * bought counters, the play time and the resources gathered. LoadInfo runs on Awake and SaveInfo
 * runs on focus loss and on destroy. Both go through a hand-written binary file in
 * persistentDataPath. In that file each list is written as an Int32 count followed by its items,
 * with -1 for a null list. CheckLists keeps every top-level list filled to 50 entries, so
 * per-level indexing works after a first run or a failed load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class ScoreManagerMy : MonoBehaviour
{

    public static ScoreManagerMy info;

    public List<bool> stuffDone;
    public List<List<int>> tapScores; //listcides pou exoun lista me kathe resourctype
    public List<List<int>> toolScores; //listcides pou exoun lista me kathe machinetype
    public List<int> boughtStuff; //prosorines parapanw apo 1 fores
    public int totalScore;
    public int playTime;
    public int totalResGathered;


    /// <summary>
    /// Only a holder for the fields; the file is written by WriteGameData, not by a serializer.
    /// </summary>
    [Serializable]
    class GameData
    {
        public List<bool> stuffDone;
        public List<List<int>> tapScores;
        public List<List<int>> toolScores;
        public List<int> boughtStuff;
        public int playTime;
        public int totalResGathered;
    }

    private void Awake()
    {
        if (info == null)
        {
            DontDestroyOnLoad(gameObject);
            info = this;
        }
        else if (info != this)
        {
            Destroy(gameObject);
        }
        LoadInfo();
    }

    

    /// <summary>
    /// A list that is missing or empty is rebuilt with 50 default entries, so later code can index
    /// any level from 0 to 49. Lists that already have entries are kept as loaded.
    /// </summary>
    void CheckLists()
    {
        if (stuffDone == null || stuffDone.Count < 1)
        {
            stuffDone = new List<bool>();
            for (int i = 0; i < 50; i++)
            {
                stuffDone.Add(false);
            }
        }
        if (tapScores == null || tapScores.Count < 1)
        {
            tapScores = new List<List<int>>();
            for(int i=0;i<50;i++)
            {
                tapScores.Add(new List<int>());
            }
        }
        if (toolScores == null || toolScores.Count < 1)
        {
            toolScores = new List<List<int>>();
            for (int i = 0; i < 50; i++)
            {
                toolScores.Add(new List<int>());
            }
        }
        if (boughtStuff == null || boughtStuff.Count < 1)
        {
            boughtStuff = new List<int>();
            for (int i = 0; i < 50; i++)
            {
                boughtStuff.Add(0);
            }
        }
    }

    public void SaveInfo()
    {
        // File.Create truncates any existing save, so the file is always rewritten whole.
        FileStream file = File.Create(Application.persistentDataPath + "/ScoreManager.tapnbuild");
        GameData data = new GameData();
        try
        {
            data.stuffDone = stuffDone;
            data.tapScores = tapScores;
            data.toolScores = toolScores;
            data.boughtStuff = boughtStuff;
            data.playTime = playTime;
            data.totalResGathered = totalResGathered;
        }
        catch
        {

        }
        BinaryWriter writer = new BinaryWriter(file);
        WriteGameData(writer, data);
        writer.Flush();
        file.Close();
        Debug.Log("GameManager Saved");
    }

    public void LoadInfo()
    {
        if (File.Exists(Application.persistentDataPath + "/ScoreManager.tapnbuild"))
        {
            FileStream file = File.Open(Application.persistentDataPath + "/ScoreManager.tapnbuild", FileMode.Open);
            GameData data = null;
            try
            {
                // If the file is short or corrupt, the read throws and data stays null. The field
                // copies below then throw too, and the catch falls back to default lists.
                data = ReadGameData(new BinaryReader(file));
            }
            catch
            {
                data = null;
            }

            file.Close();
            try
            {
                stuffDone = data.stuffDone;
                tapScores = data.tapScores;
                toolScores = data.toolScores;
                boughtStuff = data.boughtStuff;
                playTime = data.playTime;
                totalResGathered = data.totalResGathered;
                CheckLists();
                Debug.Log("ScoreManager Loaded Successfully");
            }
            catch
            {
                Debug.Log("ScoreManager Failed to Load");
                CheckLists();
            }
        }
        else
        {
            CheckLists();
            Debug.Log("No Saved Games");
        }
    }

    /// <summary>
    /// Write order must match ReadGameData field for field: done flags, tap scores, tool scores,
    /// bought counters, play time, then resources gathered. The format carries no markers, so a
    /// change on one side misreads everything after it.
    /// </summary>
    static void WriteGameData(BinaryWriter writer, GameData data)
    {
        WriteBoolList(writer, data.stuffDone);
        WriteNestedIntList(writer, data.tapScores);
        WriteNestedIntList(writer, data.toolScores);
        WriteIntList(writer, data.boughtStuff);
        writer.Write(data.playTime);
        writer.Write(data.totalResGathered);
    }

    static GameData ReadGameData(BinaryReader reader)
    {
        GameData data = new GameData();
        data.stuffDone = ReadBoolList(reader);
        data.tapScores = ReadNestedIntList(reader);
        data.toolScores = ReadNestedIntList(reader);
        data.boughtStuff = ReadIntList(reader);
        data.playTime = reader.ReadInt32();
        data.totalResGathered = reader.ReadInt32();
        return data;
    }

    /// <summary>
    /// Rejects counts larger than the file's byte length, so a corrupt count fails fast instead of
    /// starting a huge read. A -1 passes through, and the callers turn it into null.
    /// </summary>
    static int ReadCount(BinaryReader reader)
    {
        int count = reader.ReadInt32();
        if (count > reader.BaseStream.Length)
        {
            throw new IOException("Invalid list length");
        }
        return count;
    }

    internal static void WriteBoolList(BinaryWriter writer, List<bool> list)
    {
        if (list == null) { writer.Write(-1); return; }
        writer.Write(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            writer.Write(list[i]);
        }
    }

    internal static List<bool> ReadBoolList(BinaryReader reader)
    {
        int count = ReadCount(reader);
        if (count < 0) { return null; }
        List<bool> list = new List<bool>(count);
        for (int i = 0; i < count; i++)
        {
            list.Add(reader.ReadBoolean());
        }
        return list;
    }

    internal static void WriteIntList(BinaryWriter writer, List<int> list)
    {
        if (list == null) { writer.Write(-1); return; }
        writer.Write(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            writer.Write(list[i]);
        }
    }

    internal static List<int> ReadIntList(BinaryReader reader)
    {
        int count = ReadCount(reader);
        if (count < 0) { return null; }
        List<int> list = new List<int>(count);
        for (int i = 0; i < count; i++)
        {
            list.Add(reader.ReadInt32());
        }
        return list;
    }

    /// <summary>
    /// Writes the outer count and then each inner list with its own count, so a null inner list is
    /// stored as -1 and read back as null.
    /// </summary>
    static void WriteNestedIntList(BinaryWriter writer, List<List<int>> list)
    {
        if (list == null) { writer.Write(-1); return; }
        writer.Write(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            WriteIntList(writer, list[i]);
        }
    }

    static List<List<int>> ReadNestedIntList(BinaryReader reader)
    {
        int count = ReadCount(reader);
        if (count < 0) { return null; }
        List<List<int>> list = new List<List<int>>(count);
        for (int i = 0; i < count; i++)
        {
            list.Add(ReadIntList(reader));
        }
        return list;
    }

    void OnApplicationFocus(bool focused)
    {
        if (!focused)
        {
            SaveInfo();
        }
    }

    void OnDestroy()
    {
        SaveInfo();
    }

    /// <summary>
    /// Fills the current level's lists with zeros, one entry per resource prefab and one per item,
    /// only when the level's list is empty. The index calls in AddTapScore and AddToolScore rely on
    /// this having run for that level.
    /// </summary>
    public void CreateScoreListsForLevel()
    {
        if(tapScores[Gameinfo.info.levelNum] == null || tapScores[Gameinfo.info.levelNum].Count < 1)
        {
            for (int i = 0; i < Gameinfo.info.resPrefabs.Length; i++)
            {
                tapScores[Gameinfo.info.levelNum].Add(0);
            }
        }
        if(toolScores[Gameinfo.info.levelNum] == null || toolScores[Gameinfo.info.levelNum].Count < 1)
        {
            for(int i=0;i<Gameinfo.info.items.Length;i++)
            {
                toolScores[Gameinfo.info.levelNum].Add(0);
            }
        }
    }

    public void AddTapScore(int levelNumber, int resType, int value = 1)
    {
        tapScores[levelNumber][resType] += value;
    }

    public void AddToolScore(int levelNumber, int toolType, int value = 1)
    {
        toolScores[levelNumber][toolType] += value;
    }

    /// <summary>
    /// Sums tap counts across all levels and resource types; tool scores are not included. For
    /// example, level 0 with [3,2] and level 1 with [5] gives 10.
    /// </summary>
    public int GetTotalScore()
    {
        int total = 0;
        for(int i=0;i<tapScores.Count;i++)
        {
            for(int k=0;k<tapScores[i].Count;k++)
            {
                total += tapScores[i][k];
            }
        }
        return total;
    }

    
}
