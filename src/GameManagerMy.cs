/*
 * Keeps the game's global progress and settings as one persistent singleton that survives scene
 * loads: music and sound switches, tutorials seen, the rate-us flag, the special resources (0 power
 * crystals, 1 energy crystals, 2 helpers, 3 double taps), no ads, levels unlocked and completed,
 * achievements done and the scores. LoadInfo runs on Awake and SaveInfo runs on focus loss and on
 * destroy, through GameManager.dat in persistentDataPath, written with ScoreManagerMy's list
 * writers. showedSplashScreen, googleplayLogin and currentLevel hold for this run only. The scene
 * sets no fields. The per-level saves belong to Gameinfo (Gameinfo.SaveFilePath).
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class GameManagerMy : MonoBehaviour
{

    public static GameManagerMy info;

    public bool musicOn = true;
    public bool sfxOn = true;
    public bool showedSplashScreen;
    public bool googleplayLogin;
    public List<int> tutorialsSeen;
    public bool showRateUsAtStartMenu;
    public List<int> specialResources;
    public bool noAds;
    public List<bool> levelsUnlocked;
    public List<bool> levelsCompleted;
    public List<int> achievementsDone;
    public List<int> scores;
    public int currentLevel;

    /// <summary>
    /// Only a holder for the fields; the file is written by WriteGameData, not by a serializer.
    /// </summary>
    [Serializable]
    class GameData
    {
        public bool musicOn;
        public bool sfxOn;
        public List<int> tutorialsSeen;
        public bool showRateUsAtStartMenu;
        public List<int> specialResources;
        public bool noAds;
        public List<bool> levelsUnlocked;
        public List<bool> levelsCompleted;
        public List<int> achievementsDone;
        public List<int> scores;
    }

    /// <summary>
    /// Only the kept instance loads and saves, so a later copy never writes its stale state.
    /// </summary>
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
            return;
        }
        LoadInfo();
    }

    /// <summary>
    /// Indexed lists that are missing or empty get 50 default entries, as ScoreManagerMy's do, with
    /// level 0 unlocked. tutorialsSeen and achievementsDone hold numbers seen, so they start empty.
    /// </summary>
    void CheckLists()
    {
        if (tutorialsSeen == null)
        {
            tutorialsSeen = new List<int>();
        }
        if (achievementsDone == null)
        {
            achievementsDone = new List<int>();
        }
        if (specialResources == null || specialResources.Count < 1)
        {
            specialResources = new List<int>();
            for (int i = 0; i < 50; i++)
            {
                specialResources.Add(0);
            }
        }
        if (levelsUnlocked == null || levelsUnlocked.Count < 1)
        {
            levelsUnlocked = new List<bool>();
            for (int i = 0; i < 50; i++)
            {
                levelsUnlocked.Add(i == 0);
            }
        }
        if (levelsCompleted == null || levelsCompleted.Count < 1)
        {
            levelsCompleted = new List<bool>();
            for (int i = 0; i < 50; i++)
            {
                levelsCompleted.Add(false);
            }
        }
        if (scores == null || scores.Count < 1)
        {
            scores = new List<int>();
            for (int i = 0; i < 50; i++)
            {
                scores.Add(0);
            }
        }
    }

    public void SaveInfo()
    {
        FileStream file = File.Create(Application.persistentDataPath + "/GameManager.dat");
        GameData data = new GameData();
        data.musicOn = musicOn;
        data.sfxOn = sfxOn;
        data.tutorialsSeen = tutorialsSeen;
        data.showRateUsAtStartMenu = showRateUsAtStartMenu;
        data.specialResources = specialResources;
        data.noAds = noAds;
        data.levelsUnlocked = levelsUnlocked;
        data.levelsCompleted = levelsCompleted;
        data.achievementsDone = achievementsDone;
        data.scores = scores;
        BinaryWriter writer = new BinaryWriter(file);
        WriteGameData(writer, data);
        writer.Flush();
        file.Close();
        Debug.Log("GameManager Saved");
    }

    /// <summary>
    /// A missing or damaged file leaves the defaults: music and sound on, level 0 unlocked.
    /// </summary>
    public void LoadInfo()
    {
        if (File.Exists(Application.persistentDataPath + "/GameManager.dat"))
        {
            FileStream file = File.Open(Application.persistentDataPath + "/GameManager.dat", FileMode.Open);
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
                musicOn = data.musicOn;
                sfxOn = data.sfxOn;
                tutorialsSeen = data.tutorialsSeen;
                showRateUsAtStartMenu = data.showRateUsAtStartMenu;
                specialResources = data.specialResources;
                noAds = data.noAds;
                levelsUnlocked = data.levelsUnlocked;
                levelsCompleted = data.levelsCompleted;
                achievementsDone = data.achievementsDone;
                scores = data.scores;
                Debug.Log("GameManager Loaded Successfully");
            }
            else
            {
                Debug.Log("GameManager Failed to Load");
            }
        }
        else
        {
            Debug.Log("GameManager Has No Saved Games");
        }
        CheckLists();
    }

    /// <summary>
    /// Write order must match ReadGameData field for field.
    /// </summary>
    static void WriteGameData(BinaryWriter writer, GameData data)
    {
        writer.Write(data.musicOn);
        writer.Write(data.sfxOn);
        ScoreManagerMy.WriteIntList(writer, data.tutorialsSeen);
        writer.Write(data.showRateUsAtStartMenu);
        ScoreManagerMy.WriteIntList(writer, data.specialResources);
        writer.Write(data.noAds);
        ScoreManagerMy.WriteBoolList(writer, data.levelsUnlocked);
        ScoreManagerMy.WriteBoolList(writer, data.levelsCompleted);
        ScoreManagerMy.WriteIntList(writer, data.achievementsDone);
        ScoreManagerMy.WriteIntList(writer, data.scores);
    }

    static GameData ReadGameData(BinaryReader reader)
    {
        GameData data = new GameData();
        data.musicOn = reader.ReadBoolean();
        data.sfxOn = reader.ReadBoolean();
        data.tutorialsSeen = ScoreManagerMy.ReadIntList(reader);
        data.showRateUsAtStartMenu = reader.ReadBoolean();
        data.specialResources = ScoreManagerMy.ReadIntList(reader);
        data.noAds = reader.ReadBoolean();
        data.levelsUnlocked = ScoreManagerMy.ReadBoolList(reader);
        data.levelsCompleted = ScoreManagerMy.ReadBoolList(reader);
        data.achievementsDone = ScoreManagerMy.ReadIntList(reader);
        data.scores = ScoreManagerMy.ReadIntList(reader);
        return data;
    }

    void OnApplicationFocus(bool focused)
    {
        if (!focused && info == this)
        {
            SaveInfo();
        }
    }

    void OnDestroy()
    {
        if (info == this)
        {
            SaveInfo();
        }
    }

    public void AddToScore(int type, int amount)
    {
        scores[type] += amount;
    }

    /// <summary>
    /// True when the level's own save (written by its Gameinfo) exists.
    /// </summary>
    public bool CheckIfSaveGame(int level)
    {
        return File.Exists(Gameinfo.SaveFilePath(level));
    }

    public void DeleteSaveFile(int level)
    {
        File.Delete(Gameinfo.SaveFilePath(level));
        Debug.Log("Deleted Save of Level " + level);
    }
}
