/*
 * Holds the state of the level being played as a scene object (not kept across scenes). Awake
 * takes levelNum from GameManagerMy.info.currentLevel and loads that level's save; SaveInfo runs on
 * request, on focus loss and on destroy. Each level has its own file, Level<N>.dat in
 * persistentDataPath (SaveFilePath, which GameManagerMy also uses), written with ScoreManagerMy's
 * list writers.
 * Set by the scene: items (tool objects: name, Image, ItemMy), resPrefabs (resource tokens, named
 * after their resource), resImgs (their sprites), resources (their names), maxTools (2; 3 when
 * ScoreManagerMy.boughtStuff[0] records the extra slot).
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class Gameinfo : MonoBehaviour
{

    public static Gameinfo info;

    public GameObject[] items;
    public GameObject[] resPrefabs;
    public Sprite[] resImgs;
    public string[] resources;
    public int maxTools = 2;

    public int levelNum;
    public bool ufmActive;

    public List<int> resAmount;
    public List<int> resUnlockOrder;
    public List<int> newResUnlocked;
    public List<int> itemsUnlocked;
    public List<int> activeTools; //parallel with activeToolsTimers and activeToolsUpgrades
    public List<int> activeToolsTimers;
    public List<int> activeToolsUpgrades;
    public int currentTownLevel;
    public float doubleTap;
    public int[] dayMonthYear; //null until the first SetTheTime
    public int lastTimePlaying;

    /// <summary>
    /// Only a holder for the fields; the file is written by WriteGameData, not by a serializer.
    /// </summary>
    [Serializable]
    class GameData
    {
        public List<int> resAmount;
        public List<int> resUnlockOrder;
        public List<int> newResUnlocked;
        public List<int> itemsUnlocked;
        public List<int> activeTools;
        public List<int> activeToolsTimers;
        public List<int> activeToolsUpgrades;
        public int currentTownLevel;
        public float doubleTap;
        public List<int> dayMonthYear;
        public int lastTimePlaying;
    }

    public static string SaveFilePath(int level)
    {
        return Application.persistentDataPath + "/Level" + level + ".dat";
    }

    private void Awake()
    {
        info = this;
        levelNum = GameManagerMy.info.currentLevel;
        if (ScoreManagerMy.info.boughtStuff[0] > 0)
        {
            maxTools = 3;
        }
        LoadInfo();
    }

    /// <summary>
    /// A new level has no tools, town level 0 and zero of every resource.
    /// </summary>
    void CheckLists()
    {
        if (resAmount == null)
        {
            resAmount = new List<int>();
        }
        while (resAmount.Count < resPrefabs.Length)
        {
            resAmount.Add(0);
        }
        if (resUnlockOrder == null) { resUnlockOrder = new List<int>(); }
        if (newResUnlocked == null) { newResUnlocked = new List<int>(); }
        if (itemsUnlocked == null) { itemsUnlocked = new List<int>(); }
        if (activeTools == null) { activeTools = new List<int>(); }
        if (activeToolsTimers == null) { activeToolsTimers = new List<int>(); }
        if (activeToolsUpgrades == null) { activeToolsUpgrades = new List<int>(); }
    }

    public void SaveInfo()
    {
        FileStream file = File.Create(SaveFilePath(levelNum));
        GameData data = new GameData();
        data.resAmount = resAmount;
        data.resUnlockOrder = resUnlockOrder;
        data.newResUnlocked = newResUnlocked;
        data.itemsUnlocked = itemsUnlocked;
        data.activeTools = activeTools;
        data.activeToolsTimers = activeToolsTimers;
        data.activeToolsUpgrades = activeToolsUpgrades;
        data.currentTownLevel = currentTownLevel;
        data.doubleTap = doubleTap;
        data.dayMonthYear = dayMonthYear == null ? null : new List<int>(dayMonthYear);
        data.lastTimePlaying = lastTimePlaying;
        BinaryWriter writer = new BinaryWriter(file);
        WriteGameData(writer, data);
        writer.Flush();
        file.Close();
        Debug.Log("Level " + levelNum + " Saved");
    }

    /// <summary>
    /// A missing or damaged file leaves the level as new.
    /// </summary>
    public void LoadInfo()
    {
        if (File.Exists(SaveFilePath(levelNum)))
        {
            FileStream file = File.Open(SaveFilePath(levelNum), FileMode.Open);
            GameData data = null;
            try
            {
                data = ReadGameData(new BinaryReader(file));
            }
            catch
            {
                data = null;
            }
            file.Close();

            if (data != null)
            {
                resAmount = data.resAmount;
                resUnlockOrder = data.resUnlockOrder;
                newResUnlocked = data.newResUnlocked;
                itemsUnlocked = data.itemsUnlocked;
                activeTools = data.activeTools;
                activeToolsTimers = data.activeToolsTimers;
                activeToolsUpgrades = data.activeToolsUpgrades;
                currentTownLevel = data.currentTownLevel;
                doubleTap = data.doubleTap;
                dayMonthYear = data.dayMonthYear == null ? null : data.dayMonthYear.ToArray();
                lastTimePlaying = data.lastTimePlaying;
                Debug.Log("Level " + levelNum + " Loaded Successfully");
            }
            else
            {
                Debug.Log("Level " + levelNum + " Failed to Load");
            }
        }
        else
        {
            Debug.Log("Level " + levelNum + " Has No Saved Game");
        }
        CheckLists();
    }

    /// <summary>
    /// Write order must match ReadGameData field for field.
    /// </summary>
    static void WriteGameData(BinaryWriter writer, GameData data)
    {
        ScoreManagerMy.WriteIntList(writer, data.resAmount);
        ScoreManagerMy.WriteIntList(writer, data.resUnlockOrder);
        ScoreManagerMy.WriteIntList(writer, data.newResUnlocked);
        ScoreManagerMy.WriteIntList(writer, data.itemsUnlocked);
        ScoreManagerMy.WriteIntList(writer, data.activeTools);
        ScoreManagerMy.WriteIntList(writer, data.activeToolsTimers);
        ScoreManagerMy.WriteIntList(writer, data.activeToolsUpgrades);
        writer.Write(data.currentTownLevel);
        writer.Write(data.doubleTap);
        ScoreManagerMy.WriteIntList(writer, data.dayMonthYear);
        writer.Write(data.lastTimePlaying);
    }

    static GameData ReadGameData(BinaryReader reader)
    {
        GameData data = new GameData();
        data.resAmount = ScoreManagerMy.ReadIntList(reader);
        data.resUnlockOrder = ScoreManagerMy.ReadIntList(reader);
        data.newResUnlocked = ScoreManagerMy.ReadIntList(reader);
        data.itemsUnlocked = ScoreManagerMy.ReadIntList(reader);
        data.activeTools = ScoreManagerMy.ReadIntList(reader);
        data.activeToolsTimers = ScoreManagerMy.ReadIntList(reader);
        data.activeToolsUpgrades = ScoreManagerMy.ReadIntList(reader);
        data.currentTownLevel = reader.ReadInt32();
        data.doubleTap = reader.ReadSingle();
        data.dayMonthYear = ScoreManagerMy.ReadIntList(reader);
        data.lastTimePlaying = reader.ReadInt32();
        return data;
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
}
