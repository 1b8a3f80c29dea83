using System.Collections.Generic;
using UnityEngine;

public class TreeManager : MonoBehaviour
{
    public static TreeManager info;
    public List<int> myResources;
    float ranScale;
    public float spawnVelocity = 10;
    Transform tree;
    Vector3 spawnMod;
    ItemMy item;
    int ran;
    int ran2;
    bool bareHands;
    AudioSource audios;
    public AudioClip[] audioClips;

    List<int> machineCanGather;
    int upgradeValue;

    private void Awake()
    {
        info = this;
        audios = this.GetComponent<AudioSource>();
    }

    /// <summary>
    /// A tap rolls once for a yield, and with a double-tap rune it rolls a second time 0.1 s later.
    /// </summary>
    public void PickWood(Transform HitTree)
    {
        //the main machine is being clicked to gather resources
        tree = HitTree;

        //default drop chance
        CalculateYield();

        //check if double tap rune
        if (Gameinfo.info.doubleTap > 0)
        {
            //second chance drop
            Invoke("CalculateYield", 0.1f);
        }
        //check if gold crystal is there
        CrystalSpawner.info.PickCrystals();
    }

    /// <summary>
    /// One roll of 0–99 is shared by every active tool; a handheld tool (type 0) yields when the
    /// roll is below its power plus its upgrade, so power 40 with upgrade 5 succeeds on 0–44.
    /// </summary>
    void CalculateYield()
    {
        bareHands = true;
        ran = Random.Range(0, 100);
        //go through the active tools and add some yield
        for (int i = 0; i < Gameinfo.info.activeTools.Count; i++)
        {
            item = Gameinfo.info.items[Gameinfo.info.activeTools[i]].GetComponent<ItemMy>();
            //if tool handheld type, apply its yield chance
            if (item.type == 0 && ran < item.power + Gameinfo.info.activeToolsUpgrades[i])
            {
                bareHands = false;
                //yield success !!!
                //decide what yield to give if there are multiple
                for (int u = 0; u < item.yieldResources.Length; u++)
                {
                    // Each resource except the last is skipped when ran2 is 0–3 (a 4 in 10
                    // chance), and the last is given whenever it is reached, so exactly one
                    // resource drops.
                    ran2 = Random.Range(0, 10);
                    if (ran2 <= 3 && u < item.yieldResources.Length - 1)
                    {
                        //if first or second probability chance to skip
                        continue;
                    }
                    GiveResource(item.yieldResources[u]);

                    //add to score
                    ScoreManagerMy.info.AddTapScore(Gameinfo.info.levelNum, item.yieldResources[u]);
                    ScoreManagerMy.info.AddToolScore(Gameinfo.info.levelNum, item.numInGameinfo);

                    //yield has been given, break
                    break;
                }
                // Plays an audio clip for every tool, so with several tools only the last clip set
                // is heard.
                PlayAudio(1);
            }
            else
            {
                //no yield from this tool
                PlayAudio(0);
            }
        }
        // The bare-hands drop of resource 1 happens only when no handheld tool yielded, with the
        // same roll below 30, a 30% chance.
        if (bareHands)
        {
            //small chance to gather by hand
            if (ran < 30)
            {
                GiveResource(1);
                ScoreManagerMy.info.AddTapScore(Gameinfo.info.levelNum, 1);
                PlayAudio(1);
                CheckAchievement();
            }
            else
            {
                PlayAudio(0);
            }
        }
    }

    /// <summary>
    /// Machine drops are limited to resources this tree offers; if none match, nothing drops even
    /// on success.
    /// </summary>
    public void PickIdle(int type, Transform HitTree)
    {
        //pick up from another machine
        ran = Random.Range(0, 100);
        item = Gameinfo.info.items[type].GetComponent<ItemMy>();

        //check that the drop can be collected
        machineCanGather = new List<int>();
        for (int i = 0; i < item.yieldResources.Length; i++)
        {
            if (myResources.Contains(item.yieldResources[i]))
            {
                machineCanGather.Add(item.yieldResources[i]);
            }
        }

        //get machine power based on runes
        upgradeValue = 0;
        //check if contains item
        if (Gameinfo.info.activeTools.Contains(type))
        {
            // activeToolsUpgrades is parallel to activeTools, so the upgrade is found by the
            // tool's index there.
            upgradeValue = Gameinfo.info.activeToolsUpgrades[Gameinfo.info.activeTools.IndexOf(type)];
        }
        if (ran < item.power + upgradeValue)
        {
            for (int i = 0; i < machineCanGather.Count; i++)
            {
                ran2 = Random.Range(0, 10);
                if (ran2 <= 3 && i < machineCanGather.Count - 1)
                {
                    //if first or second probability chance to skip
                    continue;
                }
                // GiveResource reads tree, so it must be set first.
                tree = HitTree;
                GiveResource(machineCanGather[i]);

                ScoreManagerMy.info.AddTapScore(Gameinfo.info.levelNum, machineCanGather[i]);
                ScoreManagerMy.info.AddToolScore(Gameinfo.info.levelNum, item.numInGameinfo);
                break;
            }
        }
    }

    public void GiveResource(int type)
    {
        //calculate the spawn velocity
        spawnMod = (InventoryManager.info.transform.position - tree.position).normalized * 0.2f * 10;
        spawnMod.y += 10;
        GameObject go;
        if (ObjectPooler.info.CheckResource(type))
        {
            //there is resource in the pool
            go = ObjectPooler.info.GetResource(type);

            // The pool can report a resource and still return null, so a new one is made then.
            if (go == null)
            {
                //create new
                go = Instantiate(Gameinfo.info.resPrefabs[type], tree.position + spawnMod, Quaternion.identity);
            }
            //set position
            go.transform.position = tree.position + spawnMod;
        }
        else
        {
            //create new
            go = Instantiate(Gameinfo.info.resPrefabs[type], tree.position + spawnMod, Quaternion.identity);
        }

        //parent elsewhere
        go.transform.SetParent(null);
        //set scale
        ranScale = Random.Range(0.5f, 1.2f);
        // Multiplies the existing scale, so a pooled object's size depends on what its scale was
        // when it returned to the pool.
        go.transform.localScale *= ranScale;

        go.GetComponent<ResourceMy>().ResetAfterPool();
    }

    void PlayAudio(int num)
    {
        // With sound effects off, no clip is set or played.
        if (!GameManagerMy.info.sfxOn)
        {
            return;
        }
        audios.clip = audioClips[num];
        audios.Play();
    }

    void CheckAchievement()
    {
        if (!GameManagerMy.info.achievementsDone.Contains(3))
        {
            PlayGames.info.AchievementDone(3);
        }
    }
}
