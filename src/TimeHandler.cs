/*
 * Keeps a running game clock in whole seconds since a fixed UTC epoch and saves it together with
 * visit history. On Start and whenever focus returns, UpdateTime launches GetNistTime, which
 * requests a web page and reads its Date header, or uses the device time after about five seconds.
 * SetTheTime converts that moment and derives timeAway from the clock value held before the fetch.
 * It also restarts the one-second ticker and, on the first call of a session, updates the per-day
 * visit counts and the consecutive-day streak. The clock, visits, streak and achievement lists are
 * loaded in Awake and saved when focus is lost or the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;
using System.Globalization;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
//Checks Internet time
//saves Game
public class TimeHandler : MonoBehaviour {

    /// <summary>
    /// The single surviving instance, set in Awake; other scripts reach the clock through it.
    /// </summary>
    public static TimeHandler info;

    /// <summary>
    /// Seconds between the newly fetched time and the clock value held before the fetch, recomputed
    /// on every SetTheTime.
    /// </summary>
    public int timeAway;
    public int currentTime;
    /// <summary>
    /// Indexed [month-1][day-1], with no year, so each entry counts the sessions started on that
    /// calendar day across all years.
    /// </summary>
    public List<List<int>> visitingTimes;
    public List<List<int>> localAchievements;


    [Header("Current Time")]
    public int seconds;
    public int minutes;
    public int hours;
    public int day;
    public int month;
    public int year;
    public int daysInARow;
    Coroutine GettingTimeR;

    bool settingTime, timeSet, startDone;
    public bool internetTime;

    /// <summary>
    /// Days per month used to size the visit lists; February has 29 so a leap day always has a
    /// slot.
    /// </summary>
    int[] daysInMonths;

    /// <summary>
    /// Advances currentTime once per second between fetches so it keeps tracking real time; the
    /// leading wait puts the first tick a full second after a restart.
    /// </summary>
    private IEnumerator SecondTimer()
    {
        yield return new WaitForSeconds(1f);

        while (true)
        {            
            currentTime++;
            yield return new WaitForSeconds(1);

        }
    }

    void Awake () {
        //keep for next scene
        if (info == null)
        {
            DontDestroyOnLoad(gameObject);
            info = this;
        }
        else if (info != this)
        {
            // Destroy only takes effect at the end of the frame, so the rest of Awake still runs
            // on a duplicate.
            Destroy(gameObject);
        }
        // These sizes are filled before LoadInfo because CheckLists reads them when it rebuilds
        // the visit lists.
        daysInMonths = new int[12];
        daysInMonths[0] = 31;
        daysInMonths[1] = 29;
        daysInMonths[2] = 31;
        daysInMonths[3] = 30;
        daysInMonths[4] = 31;
        daysInMonths[5] = 30;
        daysInMonths[6] = 31;
        daysInMonths[7] = 31;
        daysInMonths[8] = 30;
        daysInMonths[9] = 31;
        daysInMonths[10] = 30;
        daysInMonths[11] = 31;

        LoadInfo();
    }
    void Start()
    {
        UpdateTime();
    }
  
    public bool timeIsSet()
    {
        return timeSet;
    }

    public void UpdateTime()
    {
        // Skips the request while one is still running, so repeated focus changes do not start
        // parallel fetches; GetNistTime clears the handle when it finishes.
        if(GettingTimeR == null)
        {
            timeSet = false;
            GettingTimeR = StartCoroutine(GetNistTime());
        }
       
    }
    public IEnumerator GetNistTime()
    {
        Debug.Log("!!! Getting Time !!!");
        settingTime = true;
        internetTime = false;
        // After about five seconds without a response, the device time captured below is used
        // instead, in GMT like the Date header.
        float backupTimer = 5;
        DateTime nuDate = DateTime.UtcNow;
        WWW www = new WWW("http://time-source.example/");
        while (!www.isDone)
        {
            if (backupTimer > 0)
            {
                backupTimer -= Time.deltaTime;
            }
            else
            {
                SetTheTime(nuDate);
                GettingTimeR = null;
                yield break;
            }

            yield return null;
        }

        if (www.responseHeaders.Count > 0)
        {
            bool gotNetTime = false;
            foreach (KeyValuePair<string, string> item in www.responseHeaders)
            {                
                if (gotNetTime)
                {
                    break;
                }

                // Only the first header whose key is exactly DATE is used, and its value must
                // match this pattern exactly or ParseExact throws.
                if (item.Key == "DATE")
                {
                    nuDate = DateTime.ParseExact(item.Value,
                            "ddd, dd MMM yyyy HH:mm:ss 'GMT'",
                            CultureInfo.InvariantCulture.DateTimeFormat,
                            System.Globalization.DateTimeStyles.None);

                    gotNetTime = true;
                    Debug.Log(item.Value + "=" + item.Key);
                    internetTime = true;
                }
            }
        }
        
        SetTheTime(nuDate);
        GettingTimeR = null;

    }

    void SetTheTime(DateTime nuDate)
    {
        int timeSeconds = 0;
        // Both the device fallback from UtcNow and the parsed GMT header are measured against this
        // same UTC epoch.
        DateTime epochDate = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        timeSeconds = (int)(nuDate - epochDate).TotalSeconds;

        // Groups months in threes: December to February gives 3, March to May 0, June to August 1,
        // September to November 2.
        if (nuDate.Month > 11 || nuDate.Month <= 2)
        {
            ScoreManagerMy.info.boughtStuff[2] = 3;
        }
        else if (nuDate.Month <= 5)
        {
            ScoreManagerMy.info.boughtStuff[2] = 0;
        }
        else if (nuDate.Month <= 8)
        {
            ScoreManagerMy.info.boughtStuff[2] = 1;
        }
        else if (nuDate.Month <= 11)
        {
            ScoreManagerMy.info.boughtStuff[2] = 2;
        }
        // Written only while still zero, so it keeps the first time ever set.
        if(ScoreManagerMy.info.boughtStuff[3] == 0)
        {
            ScoreManagerMy.info.boughtStuff[3] = timeSeconds;
        }
        // Example: a saved clock of 1000 and a fetched value of 4600 give a timeAway of 3600. With
        // no save the clock starts at 0, so timeAway equals the full count since the epoch.
        timeAway = timeSeconds - currentTime;
        seconds = nuDate.Second;
        minutes = nuDate.Minute;
        hours = nuDate.Hour;
        day = nuDate.Day;
        month = nuDate.Month;
        year = nuDate.Year;
        
        currentTime = timeSeconds;
        timeSet = true;
        // Restarting the ticker realigns its one-second steps with the new clock. StopCoroutine by
        // name only stops copies started by name, which is how both are started here.
        StopCoroutine("SecondTimer");
        StartCoroutine("SecondTimer");

        if (SceneManager.GetActiveScene().buildIndex != 0) // if a scene other than menu
        {
            //Update UI
            UIManager.info.SetTheTime();
        }

        // Visit counting runs once per session, on the first time set, so later refreshes do not
        // count the day again.
        if (!startDone)
        {
            startDone = true;
            // The streak only changes on the first visit of a day: it grows when the previous day
            // has visits and otherwise restarts at 1.
            if (visitingTimes[month-1][day-1] == 0)
            {
                if (day > 1 && visitingTimes[month - 1][day-2] > 0)
                {
                    daysInARow++;
                    Debug.Log("InRow : Middle of Month");

                }  
                else if ((month -1) == 0 && day == 1 && visitingTimes[11][daysInMonths[11] - 1] > 0)     //Jan 1
                {
                    daysInARow++;
                    Debug.Log("InRow : January 1");
                }
                else if (day == 1 && month > 1 && visitingTimes[month - 2][DateTime.DaysInMonth(year, month - 1) - 1] > 0)
                {
                    daysInARow++;
                    Debug.Log("InRow : New Month");
                }
                else
                {
                    daysInARow = 1;
                }
                
            }
            visitingTimes[month - 1][day - 1]++;
        }
    }

    /// <summary>
    /// Rebuilds empty lists when the save is missing or corrupt, and gives February the 29th slot
    /// that older saves lack; it does not repair other partly sized lists.
    /// </summary>
    void CheckLists()
    {
        //chcek visiting time
        if (visitingTimes == null || visitingTimes.Count < 1)
        {
            visitingTimes = new List<List<int>>();
            for (int a = 0; a < 12; a++)
            {
                visitingTimes.Add(new List<int>());

                for (int i = 0; i < daysInMonths[a]; i++)
                {
                    visitingTimes[a].Add(0);
                }
            }
        }
        if (visitingTimes[1].Count < daysInMonths[1])
        {
            visitingTimes[1].Add(0);
        }
        //check achievements
        if (localAchievements == null || localAchievements.Count < 1)
        {
            localAchievements = new List<List<int>>();
            // Ten empty achievement lists are created.
            for (int i = 0; i < 10; i++)
            {
                localAchievements.Add(new List<int>());
            }
        }
    }

    public void SaveInfo()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create overwrites any previous save at the same path.
        FileStream file = File.Create(Application.persistentDataPath + "/Timer.tapnbuild");
        GameData data = new GameData();

        //2 Save
        try
        {
            data.timeAway = timeAway;
            data.currentTime = currentTime;
            data.visitingTimes = visitingTimes;
            data.daysInARow = daysInARow;
            data.localAchievements = localAchievements;
        }
        catch { }

        //3 save file
        bf.Serialize(file, data);
        file.Close();

        Debug.Log("Timer Saved");
    }
    public void LoadInfo()
    {
        if (File.Exists(Application.persistentDataPath + "/Timer.tapnbuild"))
        {
            //1 Open File
            BinaryFormatter bf = new BinaryFormatter();
            // The binder rejects every type outside GameData's fields, so Deserialize throws on
            // anything else and data stays null.
            bf.Binder = new GameDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/Timer.tapnbuild", FileMode.Open);
            GameData data = null;
            try
            {
                data = (GameData)bf.Deserialize(file);
            }
            catch
            {
                data = null;
            }
            file.Close();
            //2 Load File
            try
            {
                // If deserialization failed, data is null and this first access throws, which
                // sends control to the catch that rebuilds the lists.
                timeAway = data.timeAway;
                currentTime = data.currentTime;
                visitingTimes = data.visitingTimes;
                daysInARow = data.daysInARow;
                localAchievements = data.localAchievements;
                
                //3 Check if any data missing
                CheckLists();
                Debug.Log("Timer Loaded Successfully");
            }
            catch
            {
                Debug.Log("Timer Failed to Load");
                //3 Check if any data missing
                CheckLists();
            }
        }
        else
        {
            //3 Check if any data missing
            CheckLists();
            Debug.Log("Timer Has No Saved Games");
        }
    }

    void OnApplicationFocus(bool focused)
    {
        // Losing focus saves; regaining it fetches the time again, which also recomputes timeAway.
        if (!focused)
        {
            SaveInfo();
        }
        else
        {
            UpdateTime();
        }
        
    }

    void OnDestroy()
    {
        SaveInfo();
    }
    void OnEnable()
    {
        // Disabling the GameObject stops its coroutines, so the ticker is restarted here once a
        // time has been set.
        if (timeSet)
        {
            StartCoroutine("SecondTimer");
        }
    }

    [System.Serializable]
    class GameData
    {
        public int timeAway;
        public int currentTime;
        public List<List<int>> visitingTimes;
        public int daysInARow;

        public List<List<int>> localAchievements;
    }

    //only lets the save file's own types be read back
    class GameDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            Type checkType = type;
            // Arrays are unwrapped to their element type because List<T> serializes its items as
            // an array field, such as int[] or List<int>[].
            while (checkType != null && checkType.IsArray)
            {
                checkType = checkType.GetElementType();
            }
            if (checkType != null && (checkType == typeof(GameData) || checkType == typeof(List<List<int>>) || checkType == typeof(List<int>) || checkType == typeof(int)))
            {
                return type;
            }
            // Names that Type.GetType cannot resolve, which leave type null, also end here.
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }
}
