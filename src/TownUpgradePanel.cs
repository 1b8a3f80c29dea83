/*
 * Builds a scrolling list of town-level rows, one per level up to TownManager's maximum, and lets
 * the player pay resources to raise the town level. CheckPanel creates missing rows one per fixed
 * update, filling in each row's costs and unlockable tools, and sets each row's visibility and
 * lock against the current town level. It then restarts CheckCosts, which repeatedly colors the
 * current level's costs and enables its button. UpgradeTown charges the costs, grants unlocks and
 * advances the level, and at the maximum it completes the game level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TownUpgradePanel : MonoBehaviour
{
    /// <summary>
    /// Rows are addressed by child index throughout: 0 is the level label, 1 holds the cost icons,
    /// 2 the tool icons, 3 the upgrade button and 4 the lock overlay.
    /// </summary>
    public GameObject townItemPrefab;
    public GameObject costObjPrefab;
    public GameObject resourceImagePrefab;
    public GameObject unlockToolPrefab;
    public Transform levelHolder;
    /// <summary>
    /// Index 0 colors an amount the player cannot yet afford, 1 one they can, and 2 is the color
    /// cost text gets when a row is first built.
    /// </summary>
    public Color[] cols;

    /// <summary>
    /// Two parallel lists from GetNextLevelCost: costs[0] holds resource indices and costs[1] the
    /// amounts needed, matched by position.
    /// </summary>
    private List<List<int>> costs = new List<List<int>>();
    /// <summary>
    /// One entry is appended per created row in level order, so allCosts[n] is level n's cost only
    /// because CheckPanel builds rows from 0 upward without gaps.
    /// </summary>
    private List<List<List<int>>> allCosts=new List<List<List<int>>>();
    private List<int> createdItems = new List<int>();
    private int hasRes;
    private int colNum;
    /// <summary>
    /// Kept so a later CheckPanel can stop the running loop before starting another, which prevents
    /// two loops from writing the same row.
    /// </summary>
    private Coroutine CheckCostR;
    public Transform flareTarget;
    public Slider slider;
    public ScrollRect scrollRect;

    private void Start()
    {
        StartCoroutine(ScrollSetup());
        scrollRect.onValueChanged.AddListener(ScrollValueChanged);
    }
    private void ScrollValueChanged(Vector2 pos)
    {
        // Scrolling moves the slider, and CheckPanel later reads the slider back to restore the
        // scroll position after rows are appended.
        slider.value = scrollRect.verticalNormalizedPosition;
    }

    IEnumerator ScrollSetup()
    {
        // Waits one fixed update before jumping to the top (normalized 1) instead of jumping
        // directly in Start.
        yield return new WaitForFixedUpdate();
        slider.value = 1;
        scrollRect.verticalNormalizedPosition = 1;
    }

    IEnumerator CheckPanel()
    {
        // Existing rows are only refreshed: passed levels are hidden, the current level is
        // unlocked and future levels are locked. Only newly built rows yield, so a refresh with
        // every row already present finishes in one frame.
        for(int n = 0; n < TownManager.info.maxTownlevel; n++)
        {
            if (createdItems.Contains(n))
            {
                if(Gameinfo.info.currentTownLevel< n)
                {
                    levelHolder.GetChild(n).GetChild(4).gameObject.SetActive(true);
                }
                else if(Gameinfo.info.currentTownLevel > n && levelHolder.GetChild(n).gameObject.activeSelf)
                {
                    levelHolder.GetChild(n).gameObject.SetActive(false);
                }
                else if(Gameinfo.info.currentTownLevel == n && levelHolder.GetChild(n).GetChild(4).gameObject.activeSelf)
                {
                    levelHolder.GetChild(n).GetChild(4).gameObject.SetActive(false);
                }
            }
            else
            {
                createdItems.Add(n);
                GameObject go = Instantiate(townItemPrefab, Vector3.zero, Quaternion.identity,levelHolder);
                go.transform.localScale = Vector3.one;
                go.transform.GetChild(0).GetComponent<Text>().text = (n + 1).ToString();

                costs = TownManager.info.GetNextLevelCost(n);
                allCosts.Add(costs);

                //fill costs
                for (int i = 0; i < costs[0].Count; i++)
                {
                    GameObject go2 = Instantiate(costObjPrefab, Vector3.zero, Quaternion.identity, go.transform.GetChild(1));
                    go2.transform.localScale = Vector3.one;
                    go2.GetComponent<Image>().sprite = Gameinfo.info.resImgs[costs[0][i]];
                    go2.transform.GetChild(0).GetComponent<Text>().text = costs[1][i].ToString();
                    go2.transform.GetChild(0).GetComponent<Text>().color = cols[2];
                }
                AddTools(n, go.transform.GetChild(2));

                // The for-loop variable n is shared across iterations, so each button's lambda
                // needs its own copy, or every button would see the final value.
                int num = n;
                go.transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() => { InitializeUpgradingTown(num); });
                go.transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() => { AudioControllerMy.info.PlayEffect(0); });
                if (Gameinfo.info.currentTownLevel < n)
                {
                    go.transform.GetChild(4).gameObject.SetActive(true);
                }
                else if (Gameinfo.info.currentTownLevel > n
                            && go.activeSelf)
                {
                    go.SetActive(false);
                }
                yield return new WaitForFixedUpdate();
            }
        }
        scrollRect.verticalNormalizedPosition = slider.value;

        // Replaces the earlier polling loop; past the last town level there is no cost to poll.
        if (CheckCostR != null) { StopCoroutine(CheckCostR); }
        if (Gameinfo.info.currentTownLevel < TownManager.info.maxTownlevel) { CheckCostR = StartCoroutine(CheckCosts()); }
    }

    IEnumerator CheckCosts()
    {
        while (true)
        {
            hasRes = 0;
            // CheckPanel starts this loop only below the max level, so allCosts holds an entry for
            // the current level.
            for (int i = 0; i < allCosts[Gameinfo.info.currentTownLevel][0].Count; i++)
            {
                // For example, with [0]=[2,5], [1]=[10,3], 12 of resource 2 and 1 of resource 5,
                // the first amount is painted cols[1] and the second cols[0]. hasRes ends at 1
                // instead of 2, so the button stays disabled.
                if (Gameinfo.info.resAmount[allCosts[Gameinfo.info.currentTownLevel][0][i]] >= allCosts[Gameinfo.info.currentTownLevel][1][i])
                {
                    colNum = 1;
                    hasRes++;
                }
                else
                {
                    colNum = 0;
                }
                levelHolder.GetChild(Gameinfo.info.currentTownLevel).GetChild(1).GetChild(i).GetChild(0).GetComponent<Text>().color = cols[colNum];
            }
            if (hasRes == allCosts[Gameinfo.info.currentTownLevel][0].Count)
            {
                levelHolder.GetChild(Gameinfo.info.currentTownLevel).GetChild(3).GetComponent<Button>().interactable = true;
            }
            else
            {
                levelHolder.GetChild(Gameinfo.info.currentTownLevel).GetChild(3).GetComponent<Button>().interactable = false;
            }
            yield return new WaitForFixedUpdate();
        }
    }

    private void InitializeUpgradingTown(int num)
    {
        // The button only opens the craft panel with this row's level, and the payment happens in
        // UpgradeTown.
        CraftItPanel.info.SetupPanel(2, num);
    }

    public void UpgradeTown(int num)
    {
        //craft specific town
        //check that there is enough res
        if (Gameinfo.info.currentTownLevel >= TownManager.info.maxTownlevel)
        {
            // At the maximum level nothing is looked up or charged, because allCosts may hold no
            // row to match.
            return;
        }

        hasRes = 0;
        // Affordability is checked again at the moment of purchase instead of relying on the
        // button state, repainting the row's cost colors the same way CheckCosts does.
        for (int i = 0; i < allCosts[num][0].Count; i++)
        {
            if (Gameinfo.info.resAmount[allCosts[num][0][i]] >= allCosts[num][1][i])
            {
                colNum = 1;
                hasRes++;
            }
            else
            {
                colNum = 0;
            }
            levelHolder.GetChild(num).GetChild(1).GetChild(i).GetChild(0).GetComponent<Text>().color = cols[colNum];
        }

        if (hasRes == allCosts[num][0].Count)
        {
            //enough

            //decrease used res
            for (int i = 0; i < allCosts[num][0].Count; i++)
            {
                // Costs are subtracted only after every one has been confirmed, so a failed check
                // leaves all amounts untouched.
                Gameinfo.info.resAmount[allCosts[num][0][i]] -= allCosts[num][1][i];
            }

            //give all unlocked items
            for (int i = 0; i < TownManager.info.transform.GetChild(Gameinfo.info.currentTownLevel).childCount; i++)
            {
                for (int u = 0; u < TownManager.info.transform.GetChild(Gameinfo.info.currentTownLevel).GetChild(i).GetComponent<TownItem>().unlockItems.Length; u++)
                {
                    // Unlocks come from TownManager's child at the level being left, read before
                    // currentTownLevel is incremented.
                    Gameinfo.info.itemsUnlocked.Add(TownManager.info.transform.GetChild(Gameinfo.info.currentTownLevel).GetChild(i).GetComponent<TownItem>().unlockItems[u]);
                }
            }

            //upgrade town
            Gameinfo.info.currentTownLevel++;
            // The level is raised before SetTownLevel and the maximum check below, so both of them
            // see the new value.
            TownManager.info.SetTownLevel(true);
            UIManager.info.PlaySoundEffect(1);
            Infopanel.info.CreateFlare(flareTarget, 20, 5f);

            if (Gameinfo.info.currentTownLevel >= TownManager.info.maxTownlevel)
            {
                //this is last
                Debug.Log("Level Completed !!!");
                //unlock next level
                GameManagerMy.info.levelsUnlocked[Gameinfo.info.levelNum + 1] = true;
                // Reaching the maximum finishes this game level: the next level index is unlocked
                // and the current one is marked completed.
                GameManagerMy.info.levelsCompleted[Gameinfo.info.levelNum] = true;
                UIManager.info.PlaySoundEffect(1);
                UIManager.info.DeactivateTownButton();
                //achievement
                if (!GameManagerMy.info.achievementsDone.Contains(16))
                {
                    PlayGames.info.AchievementDone(16);
                }
                if (!GameManagerMy.info.tutorialsSeen.Contains(8))
                {
                    TutorialManager.info.ShowTutorial(8);
                }
            }
            //spawn a crystal
            CrystalSpawner.info.SpawnCrystal();
            //achievement
            if (!GameManagerMy.info.achievementsDone.Contains(5))
            {
                PlayGames.info.AchievementDone(5);
            }
            if (gameObject.activeSelf)
            {
                // Starting a coroutine requires an active object. CheckPanel then updates the rows
                // for the new level and restarts CheckCosts only below the maximum.
                StartCoroutine(CheckPanel());
            }

            NextTownLevelInfo.info.ResetPanel();
            UIManager.info.ClosePanel(4);

            //no ad for the first town upgrade
            if (Gameinfo.info.currentTownLevel > 1)
            {
                //should show ad
                AdmobController.info.ShowInterstitialAd();
            }
        }
    }

    private void AddTools(int levelNum, Transform holder)
    {
        // Gathers the unlockItems of every TownItem under TownManager's child for this level. A
        // level with no such child gets no tool icons.
        List<int> drops = new List<int>();

        //add first level unlock
        if (levelNum < 0)
        {
            //add blacksmith
            drops.Add(0);

            //add sawmill
            drops.Add(1);
        }
        else if (TownManager.info.transform.childCount > levelNum)
        {
            for (int i = 0; i < TownManager.info.transform.GetChild(levelNum).childCount; i++)
            {
                for (int u = 0; u < TownManager.info.transform.GetChild(levelNum).GetChild(i).GetComponent<TownItem>().unlockItems.Length; u++)
                {
                    drops.Add(TownManager.info.transform.GetChild(levelNum).GetChild(i).GetComponent<TownItem>().unlockItems[u]);
                }
            }
        }
        for (int i = 0; i < drops.Count; i++)
        {
            //create holder item
            GameObject go = Instantiate(unlockToolPrefab, Vector3.zero, Quaternion.identity, holder);
            go.transform.localScale = Vector3.one;

            // Each icon copies the sprite from the matching item prefab's Image, so one icon
            // appears per unlockItems entry, duplicates included.
            go.GetComponent<Image>().sprite = Gameinfo.info.items[drops[i]].GetComponent<Image>().sprite;
        }
    }

    private void OnEnable()
    {
        // Coroutines stop when the object is disabled, so each enable rebuilds or refreshes the
        // rows and restarts the cost loop through CheckPanel.
        StartCoroutine(CheckPanel());

        if (!GameManagerMy.info.tutorialsSeen.Contains(5))
        {
            TutorialManager.info.ShowTutorial(5);
        }
    }
}
