/*
 * Spawns water resources at a tapped position. PickWater stores the position, rolls CalculateYield
 * and triggers crystal picking. While double tap is active, it rolls again 0.1 s later through
 * Invoke. Each yield takes the first unskipped entry, as the other pickers do, and also adds tap
 * and tool scores. GiveResource takes an object from ObjectPooler when the pool has that type and
 * instantiates one otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterManager : MonoBehaviour
{
    public static WaterManager info;

    //Specify which resources the watermanager can give
    public List<int> myResources;

    AudioSource audios;
    public AudioClip[] audioClips;
    List<int> machineCanGather = new List<int>();
    int ran, ran2;
    ItemMy item;
    Vector3 targetPos;
    bool noYield = true;
    public float spawnVelocity = 10f;
    int upgradeValue;
    float ranNum;

    void Awake()
    {
        info = this;

        audios = GetComponent<AudioSource>();
    }

    public void PickWater(Vector3 pos)
    {
        targetPos = pos;
        CalculateYield();
        CrystalSpawner.info.PickCrystals();
        // The delayed roll reads targetPos when it runs, so another tap within 0.1 s moves that
        // roll to the newer position.
        if (Gameinfo.info.doubleTap > 0) { Invoke("CalculateYield", 0.1f); }
    }

    void CalculateYield() {

        ran = Random.Range(0, 100);
        noYield = true;
        for (int a = 0; a < Gameinfo.info.activeTools.Count; a++)
        {
            item = Gameinfo.info.items[Gameinfo.info.activeTools[a]].GetComponent<ItemMy>();
            // activeToolsUpgrades is read at the same index as activeTools and raises the chance:
            // power 40 with upgrade 10 yields on rolls 0 to 49.
            upgradeValue = Gameinfo.info.activeToolsUpgrades[a];

            if (item.type == 2 && ran < item.power + upgradeValue)
            {
                noYield = false;

                for (int b = 0; b < item.yieldResources.Length; b++)
                {
                    ran2 = Random.Range(0, 10);

                    if (ran2 <= 3 && b < item.yieldResources.Length-1) { continue; }

                    GiveResource(item.yieldResources[b]);
                    ScoreManagerMy.info.AddTapScore(Gameinfo.info.levelNum, item.yieldResources[b], 1);
                    ScoreManagerMy.info.AddToolScore(Gameinfo.info.levelNum, item.numInGameinfo, 1);
                    break;
                }

                PlayAudio(1);
            }
        }

        if (noYield)
        {
            PlayAudio(0);
        }
    }

    public void PickIdle(int type, Vector3 pos)
    {
        targetPos = pos;
        ran = Random.Range(0, 100);
        item = Gameinfo.info.items[type].GetComponent<ItemMy>();

        machineCanGather = new List<int>();
        for (int c = 0; c < item.yieldResources.Length; c++) {
            if (myResources.Contains(item.yieldResources[c])) { machineCanGather.Add(item.yieldResources[c]); }
        }

        // Unlike CalculateYield, there is no upgrade bonus and no sound, and a tool with nothing
        // listed in myResources gives nothing.
        if (ran < item.power)
        {
            for (int b = 0; b < machineCanGather.Count; b++)
            {
                ran2 = Random.Range(0, 10);

                if (ran2 <= 3 && b < machineCanGather.Count-1) { continue; }

                GiveResource(machineCanGather[b]);
                ScoreManagerMy.info.AddTapScore(Gameinfo.info.levelNum, machineCanGather[b], 1);
                ScoreManagerMy.info.AddToolScore(Gameinfo.info.levelNum, item.numInGameinfo, 1);
                break;
            }
        }
    }

    public void GiveResource(int type)
    {
        GameObject temp;

        if (ObjectPooler.info.CheckResource(type))
        {
            temp = ObjectPooler.info.GetResource(type);

            // A null from the pool also falls back to a new instance. On every path the object
            // ends unparented at targetPos and is reset through ResetAfterPool.
            if (temp == null)
            {
                temp = Instantiate(Gameinfo.info.resPrefabs[type], targetPos, Quaternion.identity);
            }
            temp.transform.position = targetPos;
        }
        else{

            temp = Instantiate(Gameinfo.info.resPrefabs[type], targetPos, Quaternion.identity);
        }

        temp.transform.SetParent(null);

        ranNum = Random.Range(0.8f, 1.2f);
        temp.transform.localScale *= ranNum;

        temp.GetComponent<ResourceMy>().ResetAfterPool();
    }

    private void PlayAudio(int num)
    {
        if (!GameManagerMy.info.sfxOn) { return; }

        audios.clip = audioClips[num];
        audios.Play();
    }
}
