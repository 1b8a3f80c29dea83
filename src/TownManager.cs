/*
 * Treats each child of this object as one town level whose own children carry TownItem components,
 * and manages their costs and visibility. Start first rebuilds every TownItem's cost lists by
 * adding the costs of the items it unlocks and scaling them by level. If the current level was
 * already completed, every unlockable item is then marked unlocked. SetTownLevel shows the levels
 * below Gameinfo's current town level and can grow the newly shown ones into view.
 * GetNextLevelCost sums the adjusted costs of one level's items.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class TownManager : MonoBehaviour
{
    public static TownManager info;
    public int maxTownlevel = 17;
    TownItem townItem;
    List<List<int>> townItemCost;

    void Awake()
    {        
        info = this;
        // The serialized default is replaced by the real number of level children.
        maxTownlevel = transform.childCount;
    }
    void Start()
    {
        ApplyLevelCosts();
        if (GameManagerMy.info.levelsCompleted[Gameinfo.info.levelNum])
        {
            UnlockAllTools();
        }
    }

    /// <summary>
    /// Runs once from Start; a second call would add the unlock costs and the multiplier again on
    /// top of already adjusted amounts.
    /// </summary>
    void ApplyLevelCosts()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            for (int a = 0; a < transform.GetChild(i).childCount; a++)
            {
                townItem = transform.GetChild(i).GetChild(a).GetComponent<TownItem>();

                //create list for new costs
                townItemCost = new List<List<int>>();
                townItemCost.Add(new List<int>());
                townItemCost.Add(new List<int>());
                //put items from town item cost to this list
                for (int b = 0; b < townItem.costRes.Count; b++)
                {
                    townItemCost[0].Add(townItem.costRes[b]);
                    townItemCost[1].Add(townItem.costAmount[b]);
                }

                //look through every unlock item
                for(int b = 0; b < townItem.unlockItems.Length; b++)
                {
                    //look through tool costs and compare
                    for (int c = 0; c < Gameinfo.info.items[townItem.unlockItems[b]].GetComponent<ItemMy>().costType.Length; c++)
                    {
                        //check if material already in building list, if then add amount, if not add to list
                        if (townItemCost[0].Contains(Gameinfo.info.items[townItem.unlockItems[b]].GetComponent<ItemMy>().costType[c]))
                        {
                            townItemCost[1][townItemCost[0].IndexOf(Gameinfo.info.items[townItem.unlockItems[b]].GetComponent<ItemMy>().costType[c])] += Gameinfo.info.items[townItem.unlockItems[b]].GetComponent<ItemMy>().costAmount[c];
                        }
                        else
                        {
                            townItemCost[0].Add(Gameinfo.info.items[townItem.unlockItems[b]].GetComponent<ItemMy>().costType[c]);
                            townItemCost[1].Add(Gameinfo.info.items[townItem.unlockItems[b]].GetComponent<ItemMy>().costAmount[c]);
                        }
                    }
                }

                //Add a multiplier to material costs based on level and individual material.
                for (int b = 0; b < townItemCost[1].Count; b++)
                {
                    // Raises each amount by a share that grows with level index i and shrinks with
                    // position b. A first resource of 10 on level 0 gains floor(10*0.5/2)=2 to
                    // become 12; a second resource of 10 on level 1 gains floor(10*1/3)=3 to
                    // become 13.
                    townItemCost[1][b] += Mathf.FloorToInt(townItemCost[1][b] * ((i+1) * 0.5f / (b+2)));
                }

                // The TownItem now holds the new lists, which GetNextLevelCost later reads.
                townItem.costRes = townItemCost[0];
                townItem.costAmount = townItemCost[1];

            }
        }
        NextTownLevelInfo.info.ResetPanel();
    }
    public void SetTownLevel(bool effect)
    {
        //activate objects based on current level
        for (int i = 0; i < transform.childCount; i++)
        {
            // A level index i is shown when currentTownLevel exceeds it: with level 3, children 0,
            // 1 and 2 are active and the rest hidden. Children already in the right state are left
            // alone, so the effect plays only for newly shown levels.
            if (Gameinfo.info.currentTownLevel > i && !transform.GetChild(i).gameObject.activeSelf)
            {
                if (effect)
                {
                    // The coroutine runs on this manager and shrinks the level to zero before its
                    // first yield, so the level never appears at full size before it grows.
                    StartCoroutine(Building(transform.GetChild(i)));
                }
                transform.GetChild(i).gameObject.SetActive(true);
            }
            else if (Gameinfo.info.currentTownLevel <= i && transform.GetChild(i).gameObject.activeSelf)

            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        
        //update town chests
        InventoryManager.info.SetChestMaterial();
    }

    //Building Effect
    IEnumerator Building(Transform obj)
    {
        Vector3 realScale = obj.localScale;

        obj.localScale = Vector3.zero;

        Vector3 scale = Vector3.zero;
        yield return new WaitForSeconds(1);

        Infopanel.info.SpawnFX(4, obj.position, obj.eulerAngles);
        while (true)
        {
            // Lerping from the current scale by deltaTime each frame closes a fixed fraction of
            // the remaining gap, so growth slows toward the end; the snap below finishes it once
            // within 0.01.
            scale = Vector3.Lerp(scale, realScale, Time.deltaTime);
            obj.transform.localScale = scale;
            if (Vector3.Distance(scale, realScale) < 0.01)
            {
                obj.transform.localScale = realScale;
                yield break;
            }
            yield return null;
        }
    }

    //cost of next level
    public List<List<int>> GetNextLevelCost(int lev)
    {
        //if last level return null
        if (transform.childCount <= lev)
        {
            return null;
        }

        // [0] is List Of Items
        // [1] is List of Items Amount
        List<List<int>> costLists = new List<List<int>>();
        costLists.Add(new List<int>());
        costLists.Add(new List<int>());

        //go threw every item making up next level
        for (int a = 0; a < transform.GetChild(lev).childCount; a++)
        {
            //go threw every cost for next item
            for (int b = 0; b < transform.GetChild(lev).GetChild(a).GetComponent<TownItem>().costRes.Count; b++)
            {
                //if resource already added add amount
                if (costLists[0].Contains(transform.GetChild(lev).GetChild(a).GetComponent<TownItem>().costRes[b]))
                {
                    costLists[1][costLists[0].IndexOf(transform.GetChild(lev).GetChild(a).GetComponent<TownItem>().costRes[b])] += transform.GetChild(lev).GetChild(a).GetComponent<TownItem>().costAmount[b];
                }
                else
                {
                    costLists[0].Add(transform.GetChild(lev).GetChild(a).GetComponent<TownItem>().costRes[b]);
                    costLists[1].Add(transform.GetChild(lev).GetChild(a).GetComponent<TownItem>().costAmount[b]);
                }

            }
        }
        if(costLists[0].Count == 0)
        {
            return null;
        }
        return costLists;
    }

    //only used if game is fist level completed
    void UnlockAllTools()
    {

        // Adds the unlock items of every level, not only the levels already reached.
        for (int i = 0; i < transform.childCount; i++)
        {
            for (int a = 0; a < transform.GetChild(i).childCount; a++)
            {

                for (int b = 0; b < transform.GetChild(i).GetChild(a).GetComponent<TownItem>().unlockItems.Length; b++)
                {
                    Gameinfo.info.itemsUnlocked.Add(transform.GetChild(i).GetChild(a).GetComponent<TownItem>().unlockItems[b]);
                }

            }
        }
    
    }
}
