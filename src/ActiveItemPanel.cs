/*
 * Builds and keeps current a list of UI rows, one per entry in Gameinfo.info.activeTools, while
 * the panel is enabled. OnEnable starts a coroutine that calls CheckPanel every 0.2 s. Each pass
 * adds rows only for tools appended since the last pass, refreshes timer labels and
 * special-resource counts, and lets SetPanelSize adapt the layout to Gameinfo.info.maxTools. Row
 * order in itemHolder, createdItems and the three parallel Gameinfo lists (activeTools,
 * activeToolsTimers, activeToolsUpgrades) must stay index-aligned, so Sell removes the same index
 * from all of them. Upgrade buttons spend special resources to raise a tool's power or its timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActiveItemPanel : MonoBehaviour {

    public GameObject activeitemPrefab, resourceImagePrefab;
    public Transform itemHolder;
    public Text[] specialRes;

    /// <summary>
    /// Tool ids that already have a row, in the same order as activeTools; its Count is where the
    /// next CheckPanel pass starts creating rows.
    /// </summary>
    private List<int> createdItems = new List<int>();
    /// <summary>
    /// defaultTools records which layout is applied now, 2 or 3 slots, so SetPanelSize resizes only
    /// when maxTools differs from it.
    /// </summary>
    private int toolNum, defaultTools = 2;
    private ItemMy item;



    public void CheckPanel()
    {
        // Starts at createdItems.Count because rows already exist for earlier indices; e.g. with 2
        // rows and 3 active tools only the row for index 2 is created, and with no new tools the
        // body does not run.
        for (int i = createdItems.Count; i < Gameinfo.info.activeTools.Count; i++)
        {
            toolNum = Gameinfo.info.activeTools[i];
            createdItems.Add(toolNum);

            GameObject go = Instantiate(activeitemPrefab, Vector3.zero, Quaternion.identity, itemHolder);
            go.transform.localScale = Vector3.one;

            go.transform.GetChild(0).GetComponent<Text>().text = Gameinfo.info.items[toolNum].name;
            go.transform.GetChild(1).GetComponent<Image>().sprite = Gameinfo.info.items[toolNum].GetComponent<Image>().sprite;
            item = Gameinfo.info.items[toolNum].GetComponent<ItemMy>();
            // Shown power is base power plus bought upgrades, e.g. 40 + 5 shows 46.
            go.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = (item.power + Gameinfo.info.activeToolsUpgrades[i]).ToString();

            for (int a = 0; a < item.yieldResources.Length; a++)
            {
                GameObject go2 = Instantiate(resourceImagePrefab, Vector2.zero, Quaternion.identity, go.transform.GetChild(3));
                go2.transform.localScale = Vector3.one;

                go2.GetComponent<Image>().sprite = Gameinfo.info.resImgs[item.yieldResources[a]];
            }

            go.GetComponent<ActiveItemNumber>().myNum = toolNum;

            // A local copy is needed because toolNum is a field reused by every iteration; lambdas
            // reading the field would all use whatever value it held at click time.
            int tempNum = toolNum;

            go.transform.GetChild(5).GetComponent<Button>().onClick.AddListener(() => InitializeSelling(tempNum));
            go.transform.GetChild(5).GetComponent<Button>().onClick.AddListener(() => AudioControllerMy.info.PlayEffect(0));


            // UPGRADE POWER B
            if (item.power + Gameinfo.info.activeToolsUpgrades[i] >= 100)
            {
                // itemHolder.GetChild(i) is the row just created, since Instantiate with a parent
                // appends it last and earlier rows match earlier indices. At 100 or more power the
                // upgrade button is hidden; a row created below the cap keeps its button, and
                // UpgradeTool's own cap check handles later clicks.
                itemHolder.GetChild(i).GetChild(6).GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                itemHolder.GetChild(i).GetChild(6).GetChild(0).GetComponent<Button>().onClick.AddListener(() => UpgradeTool(tempNum));
            }

            // UPGRADE TIMER

            if (Gameinfo.info.activeToolsTimers[i] >= 86400)
            {
                // Same pattern for the timer, whose cap is 86400 seconds.
                itemHolder.GetChild(i).GetChild(6).GetChild(1).gameObject.SetActive(false);
            }
            else
            {
                itemHolder.GetChild(i).GetChild(6).GetChild(1).GetComponent<Button>().onClick.AddListener(() => UpgradeTimer(tempNum));
            }

            // Per Sec Rate

            if (item.type == 3)
            {
                // Only items of type 3 show their per-second rate line.
                go.transform.GetChild(2).GetChild(1).gameObject.SetActive(true);
                go.transform.GetChild(2).GetChild(1).GetChild(0).GetComponent<Text>().text = item.perSecRate.ToString();
            }

        }

        // Refreshes every row's timer label on each pass, e.g. 5400 seconds shows as "01h 30m";
        // the format uses hours and minutes only, so a full day shows as "24h 00m".
        for (int i = 0; i < Gameinfo.info.activeTools.Count; i++)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(Gameinfo.info.activeToolsTimers[i]);
            itemHolder.transform.GetChild(i).GetChild(4).GetChild(0).GetComponent<Text>().text = string.Format("{0:D2}h {1:D2}m", (int)timeSpan.TotalHours, timeSpan.Minutes);
        }

        // Runs after the label loop; it may call Sell, which shrinks the lists and destroys a row
        // before the next pass.
        SetPanelSize();

        for( int i = 0; i < specialRes.Length; i++)
        {
            // Labels are matched to specialResources by index, so specialRes must not have more
            // entries than that array.
            specialRes[i].text = GameManagerMy.info.specialResources[i].ToString();
        }

    }

    IEnumerator CheckStuff()
    {
        // Waits one fixed step before the first pass, then refreshes five times a second until the
        // object is disabled, which stops the coroutine; OnEnable starts a new one.
        yield return new WaitForFixedUpdate();

        while (true)
        {
            CheckPanel();

            yield return new WaitForSeconds(0.2f);
        }

    }

    public void InitializeSelling(int num)
    {
        CraftItPanel.info.SetupPanel(1, num);
    }

    public void UpgradeTool(int num)
    {
        // Each upgrade costs one unit of specialResources[0]; with none left, CraftItPanel opens
        // in mode 4 for resource 0 instead.
        if(GameManagerMy.info.specialResources[0] <= 0)
        {
            CraftItPanel.info.SetupPanel(4, 0);
            return;
        }

        // Searches from the end, so if the same tool id is active more than once the last copy is
        // upgraded; an id not in the list does nothing.
        for( int i = Gameinfo.info.activeTools.Count - 1; i >= 0; i--)
        {
            if(Gameinfo.info.activeTools[i] == num)
            {
                item = Gameinfo.info.items[Gameinfo.info.activeTools[i]].GetComponent<ItemMy>();

                // A tool already at 100 is left unchanged and nothing is spent.
                if(item.power +  Gameinfo.info.activeToolsUpgrades[i] >= 100)
                {
                    return;
                }

                Debug.Log("Upgrading Tool : " + num);

                Gameinfo.info.activeToolsUpgrades[i] += 1;
                GameManagerMy.info.specialResources[0] -= 1;
                // The power label is refreshed here because CheckPanel writes it only when a row
                // is created.
                itemHolder.GetChild(i).GetChild(2).GetChild(0).GetComponent<Text>().text
                    = (item.power + Gameinfo.info.activeToolsUpgrades[i]).ToString();

                UIManager.info.PlaySoundEffect(1);
                Infopanel.info.CreateFlare(itemHolder.GetChild(i).GetChild(1), 10, 2);

                return;
            }
        }

    }

    public void UpgradeTimer(int num)
    {
        // Each use spends one specialResources[1] for 1800 extra seconds; with none left,
        // CraftItPanel opens in mode 4 for resource 1.
        if (GameManagerMy.info.specialResources[1] <= 0)
        {
            CraftItPanel.info.SetupPanel(4, 1);
            return;
        }

        for (int i = Gameinfo.info.activeTools.Count - 1; i >= 0; i--)
        {
            if (Gameinfo.info.activeTools[i] == num)
            {
                item = Gameinfo.info.items[Gameinfo.info.activeTools[i]].GetComponent<ItemMy>();

                if (Gameinfo.info.activeToolsTimers[i] >= 86400)
                {
                    return;
                }

                Debug.Log("Upgrading Timer : " + num);

                // The resource is spent before clamping, e.g. 85000 + 1800 = 86800 is cut to 86400
                // and the whole unit is still used.
                GameManagerMy.info.specialResources[1]--;
                Gameinfo.info.activeToolsTimers[i] += 1800;

                if(Gameinfo.info.activeToolsTimers[i] > 86400)
                {
                    Gameinfo.info.activeToolsTimers[i] = 86400;
                }

                UIManager.info.PlaySoundEffect(1);
                Infopanel.info.CreateFlare(itemHolder.GetChild(i).GetChild(1), 10, 2);
                return;
            }
        }

    }


    public void Sell(int num)
    {
        // Walks rows front to back and removes only the first whose ActiveItemNumber.myNum
        // matches; no match does nothing.
        for(int i = 0; i < itemHolder.childCount; i++)
        {
            if(itemHolder.GetChild(i).GetComponent<ActiveItemNumber>().myNum == num)
            {
                Debug.Log("Removing Tool : " + num);

                if (Gameinfo.info.items[num].GetComponent<ItemMy>().type == 3)
                    UIManager.info.RemoveMachine(num);


                // The same index i is dropped from all four lists so rows and data stay aligned.
                Gameinfo.info.activeTools.RemoveAt(i);
                Gameinfo.info.activeToolsTimers.RemoveAt(i);
                Gameinfo.info.activeToolsUpgrades.RemoveAt(i);
                createdItems.RemoveAt(i);

                // DestroyImmediate takes the row out of itemHolder at once, keeping child indices
                // equal to list indices for any later GetChild(i) in the same frame; Destroy would
                // leave it until frame end.
                DestroyImmediate(itemHolder.GetChild(i).gameObject);
                UIManager.info.PlaySoundEffect(2);
                return;
            }
        }
        
    }

    private void SetPanelSize()
    {
        // Layout changes only while the panel is active; a pending change is applied on a later
        // pass.
        if (!gameObject.activeSelf)
            return;

        // Switches to the wider three-slot layout when maxTools becomes 3 while the two-slot one
        // is shown.
        if(Gameinfo.info.maxTools == 3 && defaultTools == 2)
        {
            Vector2 size = new Vector2(1270, 640);
            GetComponent<RectTransform>().SetSize(size);

            size = new Vector2(1181, 450);
            transform.GetChild(1).GetComponent<RectTransform>().SetSize(size);

            transform.GetChild(0).GetChild(0).localPosition = new Vector2(430, 75);
            transform.GetChild(0).GetChild(1).localPosition = new Vector2(-280, 6);
            transform.GetChild(0).GetChild(2).localPosition = new Vector2(280, 6);

            StartCoroutine(DelayResize(-197));

            defaultTools = 3;
            Debug.Log("Extra Tool slot Added");

        }else if( Gameinfo.info.maxTools == 2 && defaultTools == 3)
        {
            Vector2 size = new Vector2(848, 640);
            GetComponent<RectTransform>().SetSize(size);


            size = new Vector2(788, 450);
            transform.GetChild(1).GetComponent<RectTransform>().SetSize(size);

            transform.GetChild(0).GetChild(0).localPosition = new Vector2(350, 75);
            transform.GetChild(0).GetChild(1).localPosition = new Vector2(-180, 6);
            transform.GetChild(0).GetChild(2).localPosition = new Vector2(180, 6 );

            StartCoroutine(DelayResize(197));

            defaultTools = 2;
            // Going back to two slots sells the first active tool when more than two remain.
            if (Gameinfo.info.activeTools.Count > 2)
                Sell(Gameinfo.info.activeTools[0]);

            Debug.Log("Extra Tool slot Removed");
        }else if( Gameinfo.info.maxTools == 2 && Gameinfo.info.activeTools.Count > 2)
        {
            Sell(Gameinfo.info.activeTools[0]);
        }

    }

    IEnumerator DelayResize(float xPos)
    {
        yield return new WaitForFixedUpdate();
        // After one fixed step the content box is recentred horizontally, keeping its y.
        transform.GetChild(1).localPosition = new Vector2(0, transform.GetChild(1).localPosition.y);
    }


    private void OnEnable()
    {
        StartCoroutine(CheckStuff());

        // Tutorial 4 is shown each time the panel opens until it is recorded as seen.
        if(!GameManagerMy.info.tutorialsSeen.Contains(4))
            TutorialManager.info.ShowTutorial(4);
    }
}
