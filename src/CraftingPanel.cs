/*
 * Lists the unlocked tools (Gameinfo.info.itemsUnlocked), one row each, with their costs coloured
 * as met, and crafts a tool once CraftItPanel's "Craft X ?" is confirmed.
 * Row prefab (craftItemPrefab) children: 0 Text (tool name), 1 Image (tool sprite), 2 cost holder
 * (one costObjPrefab per cost: an Image for the resource with child 0 a Text for the amount),
 * 3 Button (craft). Rows are itemHolder's children in creation order, so itemHolder starts empty.
 * Set by the scene: craftItemPrefab, costObjPrefab, itemHolder, cols (0 cost not met, 1 met).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CraftingPanel : MonoBehaviour
{
    public GameObject craftItemPrefab;
    public GameObject costObjPrefab;
    public Transform itemHolder;
    public Color[] cols;

    private List<int> createdItems = new List<int>();
    private ItemMy item;

    /// <summary>
    /// Adds a row for each unlocked tool that has none yet; itemsUnlocked may hold a tool twice.
    /// </summary>
    void CheckPanel()
    {
        for (int i = 0; i < Gameinfo.info.itemsUnlocked.Count; i++)
        {
            int toolNum = Gameinfo.info.itemsUnlocked[i];
            if (createdItems.Contains(toolNum))
            {
                continue;
            }
            createdItems.Add(toolNum);

            GameObject go = Instantiate(craftItemPrefab, Vector3.zero, Quaternion.identity, itemHolder);
            go.transform.localScale = Vector3.one;

            go.transform.GetChild(0).GetComponent<Text>().text = Gameinfo.info.items[toolNum].name;
            go.transform.GetChild(1).GetComponent<Image>().sprite = Gameinfo.info.items[toolNum].GetComponent<Image>().sprite;
            item = Gameinfo.info.items[toolNum].GetComponent<ItemMy>();

            for (int a = 0; a < item.costType.Length; a++)
            {
                GameObject go2 = Instantiate(costObjPrefab, Vector3.zero, Quaternion.identity, go.transform.GetChild(2));
                go2.transform.localScale = Vector3.one;
                go2.GetComponent<Image>().sprite = Gameinfo.info.resImgs[item.costType[a]];
                go2.transform.GetChild(0).GetComponent<Text>().text = item.costAmount[a].ToString();
                go2.transform.GetChild(0).GetComponent<Text>().color = cols[0];
            }

            // Copies the loop value so each button's listener keeps its own tool number.
            int tempNum = toolNum;
            go.transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() => { CraftItPanel.info.SetupPanel(0, tempNum); });
            go.transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() => { AudioControllerMy.info.PlayEffect(0); });
        }
    }

    /// <summary>
    /// Colours each cost with cols[1] if it is met or cols[0] if not, and enables a row's craft
    /// button only when all its costs are met.
    /// </summary>
    void CheckCosts()
    {
        for (int i = 0; i < createdItems.Count; i++)
        {
            item = Gameinfo.info.items[createdItems[i]].GetComponent<ItemMy>();
            int hasRes = 0;
            for (int a = 0; a < item.costType.Length; a++)
            {
                int colNum = 0;
                if (Gameinfo.info.resAmount[item.costType[a]] >= item.costAmount[a])
                {
                    colNum = 1;
                    hasRes++;
                }
                itemHolder.GetChild(i).GetChild(2).GetChild(a).GetChild(0).GetComponent<Text>().color = cols[colNum];
            }
            itemHolder.GetChild(i).GetChild(3).GetComponent<Button>().interactable = hasRes == item.costType.Length;
        }
    }

    /// <summary>
    /// Polls every physics step while enabled; it waits one step first so other objects can
    /// finish starting.
    /// </summary>
    IEnumerator CheckStuff()
    {
        yield return new WaitForFixedUpdate();

        while (true)
        {
            CheckPanel();
            CheckCosts();

            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// num is an index into Gameinfo.info.items. Nothing is paid when no tool slot is free or a
    /// cost is not met.
    /// </summary>
    public void CraftItem(int num)
    {
        item = Gameinfo.info.items[num].GetComponent<ItemMy>();

        if (Gameinfo.info.activeTools.Count >= Gameinfo.info.maxTools)
        {
            Infopanel.info.ShowInfo("No free tool slot", 1f, 2);
            return;
        }

        for (int a = 0; a < item.costType.Length; a++)
        {
            if (Gameinfo.info.resAmount[item.costType[a]] < item.costAmount[a])
            {
                Infopanel.info.ShowInfo("Not enough resources", 1f, 2);
                return;
            }
        }

        for (int a = 0; a < item.costType.Length; a++)
        {
            Gameinfo.info.resAmount[item.costType[a]] -= item.costAmount[a];
        }

        Gameinfo.info.activeTools.Add(num);
        Gameinfo.info.activeToolsTimers.Add(item.timer);
        Gameinfo.info.activeToolsUpgrades.Add(0);
        Debug.Log("Crafted Tool : " + num);

        if (item.type == 3)
        {
            UIManager.info.CreateMachines();
        }

        UIManager.info.PlaySoundEffect(1);
        if (createdItems.Contains(num))
        {
            Infopanel.info.CreateFlare(itemHolder.GetChild(createdItems.IndexOf(num)).GetChild(1), 10, 2);
        }
    }

    private void OnEnable()
    {
        StartCoroutine(CheckStuff());
    }
}
