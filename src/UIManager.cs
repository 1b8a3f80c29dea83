/*
 * Runs the gameplay scene's interface through the static info field. Awake places the bottom bar
 * to suit the ad state. Start is skipped in build index 0; otherwise it spawns idle machines after
 * one fixed update, credits offline time through SetTheTime, restores the double-tap timer and
 * shows the banner. Panels are toggled through an Animator bool named Opened. A closed panel joins
 * the parallel objs and timers lists, which a single coroutine drains, turning each panel off
 * about a second later.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager info;

    public ActiveItemPanel activeItemPanel;
    public GameObject[] mainButtons;
    //0 - Themes, 1 - Loot, 2 - Shop, 3 - Shelf, 4 - Town
    public Transform[] machineHolders;
    public Animator[] uiPanels;
    //0 - Themes, 1 - Loot, 2 - Shop, 3 - Shelf, 4 - Settings, 5 - PickSection, 6 - Exit Panel, 7 - Achievements, 8 - Town, 9 - Town Upgrade, 10 - Pause
    List<GameObject> objs = new List<GameObject>();
    /// <summary>
    /// Parallel to objs: timers[i] is the seconds left before objs[i] is turned off, so both lists
    /// must always be added to and removed from at the same index.
    /// </summary>
    List<float> timers = new List<float>();
    public GameObject rayBlock;
    /// <summary>
    /// Handle of the running CloseWithDelay, or null; it lets one closing coroutine serve the whole
    /// queue.
    /// </summary>
    Coroutine ClosingR;
    int ran, ran2, ran3;
    /// <summary>
    /// Built by GetIdleResources as two parallel lists: prize[0] holds resource types and prize[1]
    /// holds the amount for the type at the same index.
    /// </summary>
    List<List<int>> prize = new List<List<int>>();
    List<int> createdMachines = new List<int>();
    Coroutine rayBlockR;
    Image rayBlockImg;

    public Text[] specialTimers;
    [Header("Spawn UFM")]
    public UFMController ufm;
    public int doubleTapLength = 60, ufmSpread = 30, ufmResToGive = 60;

    
    private void Awake() 
    {
        info = this;

        screenSize = new Vector2(Screen.width, Screen.height);
        SetBottomUIComparedToBanner();
    }

    void Start()
    {
        if (SceneManager.GetActiveScene().buildIndex == 0) { return; }

        // Machines are created and the item panel is checked only after the next fixed update, not
        // during Start.
        StartCoroutine(StartWait());

        CheckNewResUnlocked();

        if (Gameinfo.info.currentTownLevel >= TownManager.info.maxTownlevel)
        {
            DeactivateTownButton();
        }

        if (TimeHandler.info.timeIsSet()) {  SetTheTime(); }

        // Adding zero only refreshes the double-tap label and panel for the time restored from the
        // save.
        ConfigureDoubleTap(0);

        if (AdmobController.info) { AdmobController.info.ShowBanner(); }

        TownManager.info.SetTownLevel(false);

        ScoreManagerMy.info.CreateScoreListsForLevel();
    }

    /// <summary>
    /// Counts the double-tap time down by frame time, and the label shows whole seconds, so 75.4
    /// reads 75. On reaching zero the time is clamped and ConfigureDoubleTap(0) hides the panel.
    /// </summary>
    void Update()
    {
        if (Gameinfo.info && Gameinfo.info.doubleTap > 0f)
        {
            Gameinfo.info.doubleTap -= Time.deltaTime;

            if (Gameinfo.info.doubleTap <= 0f)
            {
                Gameinfo.info.doubleTap = 0f;
                ConfigureDoubleTap(0);
                return;
            }

            specialTimers[0].text = Gameinfo.info.doubleTap.ToString("F0");
        }
    }

    #region POPUP PANEL
    IEnumerator StartWait()
    {
        yield return new WaitForFixedUpdate();

        CreateMachines();

        activeItemPanel.CheckPanel();
    }
    #endregion

    #region MAIN MENU
    public void DeactivateTownButton()
    {
        mainButtons[4].SetActive(false);
    }

    public void ClosePanelsExept(int num)
    {
        for (int a = 0; a < uiPanels.Length; a++) {

            if (a != num && uiPanels[a].gameObject.activeSelf)
            {
                ClosePanel(a);
            }
        }
    }

    /// <summary>
    /// Toggles a panel by its Animator's Opened bool. A closed panel is activated and opened. An
    /// open panel gets Opened false and is queued to be turned off one second later.
    /// </summary>
    public void OpenPanel(int num)
    {
        ClosePanelsExept(num);

        if (!uiPanels[num].GetBool("Opened")) {

            // A panel reopened before its close delay runs out is dropped from the queue, or
            // CloseWithDelay would turn it off while it is open. The timer is removed first
            // because IndexOf needs the object still in objs.
            if (objs.Contains(uiPanels[num].gameObject)) { timers.RemoveAt(objs.IndexOf(uiPanels[num].gameObject)); objs.Remove(uiPanels[num].gameObject); }
            uiPanels[num].gameObject.SetActive(true);
            uiPanels[num].SetBool("Opened", true);
        }
        else
        {
            uiPanels[num].SetBool("Opened", false);
            objs.Add(uiPanels[num].gameObject);
            timers.Add(1f);
            if (ClosingR == null) { ClosingR = StartCoroutine(CloseWithDelay()); }
        }
    }

    public void ClosePanel(int num)
    {
        uiPanels[num].SetBool("Opened", false);
        if (objs.Contains(uiPanels[num].gameObject)) { return; }
        objs.Add(uiPanels[num].gameObject);
        timers.Add(1f);
        if (ClosingR == null) { ClosingR = StartCoroutine(CloseWithDelay()); }
    }

    /// <summary>
    /// Each frame ticks every queued timer once, so each panel closes about 1 second after it was
    /// queued.
    /// </summary>
    IEnumerator CloseWithDelay()
    {
        int i;
        while (objs.Count > 0) {

            // Walking backward lets RemoveAt drop an entry without shifting entries not yet
            // visited this frame.
            for (i = timers.Count - 1; i >= 0; i--) {

                timers[i] -= Time.deltaTime;

                if (timers[i] <= 0f)
                {
                    objs[i].SetActive(false);
                    objs.RemoveAt(i);
                    timers.RemoveAt(i);
                }
            }
            yield return null;

        }
        ClosingR = null;
    }
    #endregion

    #region MACHINE CREATION
    /// <summary>
    /// Records the numInGame of every machine already placed. Then each active type 3 tool either
    /// consumes one matching record or spawns into the first empty holder whose parent is active.
    /// For example, with active tools 5, 5 and 7 and one machine 5 placed, the first 5 consumes the
    /// record, and the second 5 and the 7 each take a free holder.
    /// </summary>
    public void CreateMachines()
    {
        createdMachines = new List<int>();
        for (int a = 0; a < machineHolders.Length; a++) {

            if (machineHolders[a].GetChild(0).childCount > 0) {

                createdMachines.Add(machineHolders[a].GetChild(0).GetChild(0).GetComponent<TowerShoot>().numInGame);
            }
        }

        for (int a = 0; a < Gameinfo.info.activeTools.Count; a++)
        {
            if (Gameinfo.info.items[Gameinfo.info.activeTools[a]].GetComponent<ItemMy>().type == 3) { 

                bool skip = false;
                for (int b = 0; b < machineHolders.Length; b++) {

                    if (createdMachines.Contains(Gameinfo.info.activeTools[a])) { createdMachines.Remove(Gameinfo.info.activeTools[a]); skip = true; }

                    if (skip == true) { break; }

                    if (machineHolders[b].GetChild(0).childCount == 0 && machineHolders[b].transform.parent.gameObject.activeSelf) {

                        GameObject obj = Instantiate(
                                Gameinfo.info.items[Gameinfo.info.activeTools[a]].GetComponent<ItemMy>().machinePrefab,
                                Vector3.zero,
                                Quaternion.identity);

                        obj.transform.SetParent(machineHolders[b].GetChild(0), false);
                        obj.transform.localScale = Vector3.one;
                        skip = true;

                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroys the first machine whose TowerShoot.numInGame equals num; num also indexes
    /// Gameinfo.info.items for the log. Unity destroys the object at the end of the frame, so the
    /// holder still counts it as a child until then.
    /// </summary>
    public void RemoveMachine(int num)
    {
        Debug.Log("Removing Machine : " + num);

        for (int a = 0; a < machineHolders.Length; a++) {

            if (machineHolders[a].GetChild(0).childCount > 0 && machineHolders[a].GetChild(0).GetChild(0).GetComponent<TowerShoot>() && machineHolders[a].GetChild(0).GetChild(0).GetComponent<TowerShoot>().numInGame == num)
            {
                Destroy(machineHolders[a].GetChild(0).GetChild(0).gameObject);
                Debug.Log("Removed machine : " + Gameinfo.info.items[num].name);
                break;
            }
        }
    }
    #endregion

    #region EXIT APP
    public void InitializeQuitApplication()
    {
        AreYouSureStartMenu.info.SetupPanel(1, 0);
    }

    public void QuitApplication()
    {
        Application.Quit();
    }
    #endregion

    #region MANAGE TIME
    public void SetTheTime()
    {
        int currentTime = TimeHandler.info.currentTime;

        // currentTime counts seconds from this fixed UTC start. Adding it gives the calendar date
        // that is stored in dayMonthYear below.
        System.DateTime epochStart = new System.DateTime(2000, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        epochStart = epochStart.AddSeconds(currentTime);
        Debug.Log("epochstart : " + epochStart);

        if (Gameinfo.info.dayMonthYear == null || Gameinfo.info.dayMonthYear.Length == 0) {
            //We never played the game before so the time is just set. There is no calculation.
            Gameinfo.info.lastTimePlaying = currentTime;
            Gameinfo.info.dayMonthYear = new int[3]; 
        }else{
            //We played this game before and now we are playing again. We need to calculate the time between them.

            int secondsPlayed = currentTime - Gameinfo.info.lastTimePlaying;
            TimeSpan t = TimeSpan.FromSeconds(secondsPlayed);

            string answer = string.Format("{0:D2}h, {1:D2}m, {2:D2}s", 
                            t.Hours, 
                            t.Minutes, 
                            t.Seconds);
         
            // answer keeps only hours, minutes and seconds, so any gap of a day or more is shown
            // as the cap. For example, 90000 seconds is 1 day and 1 hour and reads 24h, 00m, 00s.
            if (t.Days > 0) { answer = "24h, 00m, 00s"; }

            //CHECK IDLE CALCULATIONS HERE.
            for (int a = 0; a < Gameinfo.info.activeToolsTimers.Count; a++)
            {
                if (Gameinfo.info.items[Gameinfo.info.activeTools[a]].GetComponent<ItemMy>().type == 3) {

                    int time = secondsPlayed;
                    // Offline mining is capped by the tool's remaining timer: with 300 seconds
                    // left and 1000 seconds away, the tool mines for 300.
                    if (Gameinfo.info.activeToolsTimers[a] - secondsPlayed < 0) { time = Gameinfo.info.activeToolsTimers[a]; }
                    Debug.Log("Going for idle calculation for " + time + " Seconds");

                    GetIdleResources(Gameinfo.info.activeTools[a], time);
                }

                // Every active tool's timer, of any type, loses the whole gap and can go negative:
                // 300 - 1000 = -700. A later session then gets a time below 1, which
                // GetIdleResources ignores.
                Gameinfo.info.activeToolsTimers[a] -= secondsPlayed;
            }
            
            //Here the player should get a prize for waiting. 
            //Using the prize panel, we get it and check, what kind of bonus should be given.
            PrizeManager.info.GivePrize(answer);
        }

        Gameinfo.info.dayMonthYear[0] = epochStart.Day;
        Gameinfo.info.dayMonthYear[1] = epochStart.Month;
        Gameinfo.info.dayMonthYear[2] = epochStart.Year;

        Gameinfo.info.lastTimePlaying = currentTime;
    }

    /// <summary>
    /// amount is time divided by perSecRate using integer division, and an amount under 5 gives
    /// nothing. Each pass picks a random yield resource and a step ran2 of at least 1, up to a
    /// tenth of amount. It then adds ran3, which is ran2 scaled by power percent but at least 1,
    /// and repeats until the steps reach amount. For example, time 600, perSecRate 10 and power 50
    /// give amount 60, and a step of 4 adds 2 of the chosen resource.
    /// </summary>
    void GetIdleResources(int type, int time)
    {
        if (time < 1) { return; }

        prize = new List<List<int>>();
        prize.Add(new List<int>());
        prize.Add(new List<int>());

        ItemMy item = Gameinfo.info.items[type].GetComponent<ItemMy>();
        int amount = time / item.perSecRate;

        if (amount < 5) {
            return;
        }


        int timePassed = 0;
        Debug.Log("Starting to calculate Random Resources on " + item.name);
        int times = 0;
        while (timePassed < amount)
        {
            // Subtracting 0.01 keeps the floored index below yieldResources.Length even when the
            // float Random.Range returns its upper bound.
            ran = Mathf.FloorToInt(UnityEngine.Random.Range(0f, item.yieldResources.Length - 0.01f));
            ran2 = Mathf.Clamp(Mathf.FloorToInt(UnityEngine.Random.Range(1f, amount * 0.1f)), 1, int.MaxValue);
            ran3 = Mathf.FloorToInt(Mathf.Clamp(ran2 * (item.power * 0.01f), 1, int.MaxValue));

            if (prize[0].Contains(item.yieldResources[ran]))
            {
                prize[1][prize[0].IndexOf(item.yieldResources[ran])] += ran3;
            }
            else
            {
                prize[0].Add(item.yieldResources[ran]);
                prize[1].Add(ran3);
            }

            timePassed += ran2;
            times++;
        }

        Debug.Log("Done Calculating Prize !! (" + times + " times)");

        PrizeManager.info.AddToPrize(prize);
    }
    #endregion

    #region RESOURCES
    /// <summary>
    /// Reads only digit characters and ignores everything else, so "a1-2" gives 12 and "-5" gives
    /// 5. An empty string gives 0, and there is no overflow check.
    /// </summary>
    int IntParseFast(string value) {
        int result = 0;
        for (int i = 0; i < value.Length; i++) {
            if (char.IsDigit(value[i])) {
                char c = value[i];
                result = 10 * result + (int)char.GetNumericValue(c);
            }
        }
        return result;
    }

    /// <summary>
    /// Counts one unit of a resource. The first time a type is seen, it joins both the unlock order
    /// and the new-unlock list, which lights the Loot button's badge.
    /// </summary>
    public void AddResource(int type)
    {
        Gameinfo.info.resAmount[type] += 1;

        if (!Gameinfo.info.resUnlockOrder.Contains(type)) { 
            Gameinfo.info.resUnlockOrder.Add(type);
            Gameinfo.info.newResUnlocked.Add(type);
            CheckNewResUnlocked();
        }
    }

    public Transform[] bottomUIs;
    public Transform[] bottomUIsPosReal;
    public Transform[] bottomUIsPoswithBanner;

    public void CheckNewResUnlocked()
    {
        if (Gameinfo.info.newResUnlocked.Count > 0)
        {
            mainButtons[1].transform.GetChild(0).gameObject.SetActive(true);
        }
        else{
            mainButtons[1].transform.GetChild(0).gameObject.SetActive(false);
        }
    }
    #endregion

    public void PlaySoundEffect(int num)
    {
        AudioControllerMy.info.PlayEffect(num);
    }

    /// <summary>
    /// Any fade already running is stopped first, so two fades never change the alpha at once; the
    /// new fade starts from the current alpha.
    /// </summary>
    public void Rayblock(bool on)
    {
        if (rayBlockR == null) { 
            rayBlockR = StartCoroutine(Rayblockfading(on));
        }else{
            StopCoroutine(rayBlockR);
            rayBlockR = StartCoroutine(Rayblockfading(on)); 
        }
    }

    public bool CheckRayblock() { return rayBlock.activeSelf; }

    /// <summary>
    /// Fading in raises alpha by 1 per second up to 0.7, so from zero it takes 0.7 s. Fading out
    /// lowers alpha by 0.5 per second and then deactivates the blocker, so from 0.7 it takes 1.4 s.
    /// CheckRayblock stays true until then.
    /// </summary>
    IEnumerator Rayblockfading(bool on)
    {
        float target = 0.7f;
        rayBlock.SetActive(true);
        if (!on) { target = 0f; }

        if (rayBlockImg == null) { rayBlockImg = rayBlock.GetComponent<Image>(); }

        float curA = rayBlockImg.color.a;

        if (target < 0.5f) {


            while (true)
            {
                curA -= Time.deltaTime / 2f;
                if (curA <= target) { curA = target; }

                Color col = rayBlockImg.color; col.a = curA; rayBlockImg.color = col;

                if (curA <= target)
                {
                    rayBlock.SetActive(false);
                    yield break;
                }

                yield return null;
            }

        }else
        {

            while (true)
            {
                curA += Time.deltaTime;
                if (curA >= target) { curA = target; }

                Color col = rayBlockImg.color; col.a = curA; rayBlockImg.color = col;

                if (curA >= target)
                {
                    yield break;
                }

                yield return null;
            }
        }
    }
    #region DOUBLE TAP
    /// <summary>
    /// The label shows minutes.seconds: 75 seconds gives floor(75/60) = 1 and round(75 % 60) = 15,
    /// so it reads 01.15. Only a positive add awards achievement 18, and only when 18 is not
    /// already in achievementsDone.
    /// </summary>
    public void ConfigureDoubleTap(int add)
    {
        Gameinfo.info.doubleTap = Gameinfo.info.doubleTap + add;

        if (Gameinfo.info.doubleTap <= 0) {

            specialTimers[0].transform.parent.gameObject.SetActive(false);
            return;
        }else{

            specialTimers[0].transform.parent.gameObject.SetActive(true);
        }

        timerFlos[0] = Mathf.Floor(Gameinfo.info.doubleTap / 60);
        timerFlos[1] = Mathf.RoundToInt(Gameinfo.info.doubleTap % 60);
        specialTimers[0].text = timerFlos[0].ToString("00") + "." + timerFlos[1].ToString("00");

        if (add > 0 && !GameManagerMy.info.achievementsDone.Contains(18)) { PlayGames.info.AchievementDone(18); }
    }
    #endregion
    float[] timerFlos = new float[2];

    #region UFM HANDLING
    public void ActivateTheUFM()
    {
        specialTimers[1].transform.parent.gameObject.SetActive(true);

        // Both bounds are ints, so Random.Range excludes the top: with 60 and 30 the count runs
        // from 30 to 89.
        int resAmount = Mathf.FloorToInt(UnityEngine.Random.Range(ufmResToGive - ufmSpread, ufmResToGive + ufmSpread));
        ufm.resToMineAmount = resAmount;
        ufm.ResetUFM();

        if (!GameManagerMy.info.achievementsDone.Contains(19)) { PlayGames.info.AchievementDone(19); }
    }

    public void GiveCrystals(int type, int amount)
    {
        GameManagerMy.info.specialResources[type] += amount;
    }
    #endregion

    #region BOTTOM UI
    /// <summary>
    /// Moves each bottomUIs element to the banner anchor at the same index unless noAds is set, in
    /// which case it uses the no-banner anchor. Scene 0 is skipped.
    /// </summary>
    public void SetBottomUIComparedToBanner()
    {
        if (SceneManager.GetActiveScene().buildIndex == 0) { return; }

        if (!GameManagerMy.info.noAds) {

            for (int a = 0; a < bottomUIs.Length; a++)
            {
                bottomUIs[a].position = bottomUIsPoswithBanner[a].position;
            }
        }else{

            for (int a = 0; a < bottomUIs.Length; a++)
            {
                bottomUIs[a].position = bottomUIsPosReal[a].position;
            }
        }
    }

    public Vector2 screenSize;
    #endregion

    public void GoToMainMenu()
    {
        PlayGames.info.LeaderboardUpdate();

        Gameinfo.info.SaveInfo();

        // The rate prompt check runs only when the PlayGames flag is false and tutorial 7 has not
        // been seen. A gap of at least 86400 seconds between boughtStuff[3] and lastTimePlaying
        // sets it to show in the start menu.
        if (!PlayGames.info.amazon && !GameManagerMy.info.tutorialsSeen.Contains(7)) {
     
            int secondsPlayed = Gameinfo.info.lastTimePlaying - ScoreManagerMy.info.boughtStuff[3];

            if (secondsPlayed >= 86400) {

                GameManagerMy.info.showRateUsAtStartMenu = true;
            }

            Debug.Log("Total seconds played : " + secondsPlayed);
        }

        LoadingPanel.info.LoadScene(0);
    }

    public void OpenURL(string url)
    {
        Application.OpenURL(url);
    }
}
