/*
 * Turns taps on the cave and idle machine picks into resource drops, scores and sounds. PickOre
 * rolls a yield for every active tool, and a second time when double tap is active. PickIdle rolls
 * for a single machine type limited to resources this cave lists. Both call GiveResource, which
 * spawns a pooled or new resource object near spawnPos with a random horizontal offset and scale.
 */
using UnityEngine;
using System.Collections.Generic;

public class CaveManager : MonoBehaviour {

    public static CaveManager info;

    /// <summary>
    /// Resource types this cave offers; PickIdle gathers only types in this list.
    /// </summary>
    public List<int> myResources;
    public float spawnVelocity = 5f;
    public Transform spawnPos;
    private Vector3 ranPos;
    private float ranX;
    private int ran, ran2;
    private float ranScale;
    private List<int> machineCanGather;
    private ItemMy item;
    private AudioSource audios;
    public AudioClip[] audioClips;
    private bool noYield;
    private int upgradeValue;

    void Awake()
    {
        info = this;
        audios = GetComponent<AudioSource>();
    }
	
    public void PickOre()
    {
        CalculateYield();
        CrystalSpawner.info.PickCrystals(); 
        if (Gameinfo.info.doubleTap > 0)
        {
            // Invoke finds the method by its name string, so renaming CalculateYield breaks the
            // second tap silently.
            Invoke("CalculateYield", 0.1f);
        }
    }

    void CalculateYield()
    {
        // One roll is shared by all tools in this call. A tool yields when the roll is below its
        // power plus upgrade; with power 30 and upgrade 10, rolls 0–39 pass, a 40% chance.
        ran = Random.Range(0, 100);
        noYield = true;
        for (int i = 0; i < Gameinfo.info.activeTools.Count; i++)
        {
            item = Gameinfo.info.items[Gameinfo.info.activeTools[i]].GetComponent<ItemMy>();
            // activeToolsUpgrades is indexed in parallel with activeTools.
            upgradeValue = Gameinfo.info.activeToolsUpgrades[i];
            if (item.type == 1 && ran < item.power + upgradeValue)
            {
                noYield = false;
                // Same pick as BuildingGiveRes: each entry is skipped 4 times in 10 except the
                // last, so every successful tool yields exactly one resource.
                for (int j = 0; j < item.yieldResources.Length; j++)
                {
                    ran2 = Random.Range(0, 10);
                    if (ran2 <= 3 && j < item.yieldResources.Length - 1)
                    {
                        continue;
                    }
                    GiveResource(item.yieldResources[j]);
                    ScoreManagerMy.info.AddTapScore(Gameinfo.info.levelNum, item.yieldResources[j], 1);
                    ScoreManagerMy.info.AddToolScore(Gameinfo.info.levelNum, item.numInGameinfo, 1);
                    // Yielding resource type 2 is what can unlock achievement 4.
                    if(item.yieldResources[j] == 2)
                    {
                        CheckAchievement();
                    }
                    break;
                }
                // Played once per successful tool; the failure sound plays only when no tool
                // succeeded.
                PlayAudio(1);
            }
        }
        if (noYield)
        {
            PlayAudio(0);
        }
    }

    public void PickIdle(int type)
    {
        ran = Random.Range(0, 100);
        item = Gameinfo.info.items[type].GetComponent<ItemMy>();
        // Intersection of the machine's yields and this cave's resources; if it is empty, a
        // successful roll gives nothing.
        machineCanGather = new List<int>();
        for (int i = 0; i < item.yieldResources.Length; i++)
        {
            if (myResources.Contains(item.yieldResources[i]))
            {
                machineCanGather.Add(item.yieldResources[i]);
            }
        }
        upgradeValue = 0;
        // Machines whose tool is not active get no upgrade bonus.
        if (Gameinfo.info.activeTools.Contains(type))
        {
            upgradeValue = Gameinfo.info.activeToolsUpgrades[Gameinfo.info.activeTools.IndexOf(type)];
        }
        if (ran < item.power + upgradeValue)
        {
            for (int j = 0; j < machineCanGather.Count; j++)
            {
                ran2 = Random.Range(0, 10);
                if (ran2 <= 3 && j < machineCanGather.Count - 1)
                {
                    continue;
                }
                GiveResource(machineCanGather[j]);
                ScoreManagerMy.info.AddTapScore(Gameinfo.info.levelNum, machineCanGather[j], 1);
                ScoreManagerMy.info.AddToolScore(Gameinfo.info.levelNum, item.numInGameinfo, 1);
                break;
            }
        }
    }


    public void GiveResource(int type)
    {
        // Spreads drops up to 4 units either side of spawnPos on the x axis.
        ranX = Random.Range(-4f, 4f);
        ranPos = spawnPos.position;
        ranPos.x += ranX;
        GameObject res ;
        if (ObjectPooler.info.CheckResource(type))
        {
            res = ObjectPooler.info.GetResource(type);
            if (res == null)
            {
                res = Instantiate(Gameinfo.info.resPrefabs[type], ranPos, Quaternion.identity);
            }
            res.transform.position = ranPos;
        }
        else
        {
            res = Instantiate(Gameinfo.info.resPrefabs[type], ranPos, Quaternion.identity);
        }
        res.transform.SetParent(null);
        ranScale = Random.Range(0.8f, 1.2f);
        res.transform.localScale *= ranScale;
        res.GetComponent<ResourceMy>().ResetAfterPool();
    }

    void PlayAudio(int num)
    {
        if (!GameManagerMy.info.sfxOn)
        {
            return;
        }
        audios.clip = audioClips[num];
        audios.Play();
    }

    void CheckAchievement()
    {
        // Skips reporting achievement 4 once it is recorded in achievementsDone.
        if (!GameManagerMy.info.achievementsDone.Contains(4))
        {
            PlayGames.info.AchievementDone(4);
        }
    }
}
