/*
 * Spawns resource pickups from this object on a tap or an idle tick. PickOre rolls for every
 * active type 1 tool and plays a hit or miss clip. PickIdle uses one given tool, limited to the
 * yields listed in myResources. Both paths end in GiveResource, which spawns the prefab here and
 * pushes it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UniversalResource : MonoBehaviour
{
    //specify which resources this specific machine can mine.
    public List<int> myResources;
    int ran, ran2, ran3;
    bool noYield = true;
    public bool pickWithBareHands;
    ItemMy item;
    List<int> machineCanGather = new List<int>();
    float ranScale;

    void Awake()
    {
        audios = GetComponent<AudioSource>();
    }

    /// <summary>
    /// One roll from 0 to 99 is shared by all tools, and each type 1 tool whose power beats it
    /// gives one resource. Each yield entry except the last is skipped on a 4-in-10 draw, so with
    /// three entries the chances are 60, 24 and 16 percent. If nothing yields, pickWithBareHands
    /// gives myResources[0] on a roll below 5.
    /// </summary>
    public void PickOre()
    {
        ran = Random.Range(0, 100);
        noYield = true;
        for (int a = 0; a < Gameinfo.info.activeTools.Count; a++)
        {
            item = Gameinfo.info.items[Gameinfo.info.activeTools[a]].GetComponent<ItemMy>();
            if (item.type == 1 && ran < item.power)
            {
                noYield = false;

                for (int b = 0; b < item.yieldResources.Length; b++)
                {
                    ran2 = Random.Range(0, 10);

                    if (ran2 <= 3 && b < item.yieldResources.Length-1) { continue; }

                    GiveResource(item.yieldResources[b]);

                    break;
                }

                PlayAudio(1);
            }
        }

        if (noYield)
        {
            if (pickWithBareHands && ran < 5) {
                GiveResource(myResources[0]);
                PlayAudio(1);
                return;
            }
            PlayAudio(0);
        }
    }

    /// <summary>
    /// No sound plays here, and a tool with no yield listed in myResources gives nothing.
    /// </summary>
    public void PickIdle(int type)
    {
        ran = Random.Range(0, 100);
        item = Gameinfo.info.items[type].GetComponent<ItemMy>();

        machineCanGather = new List<int>();
        for (int c = 0; c < item.yieldResources.Length; c++) {
            if (myResources.Contains(item.yieldResources[c])) { machineCanGather.Add(item.yieldResources[c]); }
        }

        if (ran < item.power)
        {
            for (int b = 0; b < machineCanGather.Count; b++)
            {
                ran2 = Random.Range(0, 10);

                if (ran2 <= 3 && b < machineCanGather.Count-1) { continue; }

                GiveResource(machineCanGather[b]);

                break;
            }
        }
    }

    public void GiveResource(int type)
    {
        GameObject temp = Instantiate(Gameinfo.info.resPrefabs[type], this.transform.position, Quaternion.identity);

        ranScale = Random.Range(0.8f, 1.2f);
        temp.transform.localScale *= ranScale;

        // spawnVelocity is applied as a force, so the prefab must carry a Rigidbody.
        temp.GetComponent<Rigidbody>().AddForce(spawnVelocity);
    }
    #region SOUNDS
    AudioSource audios;
    public AudioClip[] audioClips;

    private void PlayAudio(int num)
    {
        if (!GameManagerMy.info.sfxOn) { return; }

        audios.clip = audioClips[num];
        audios.Play();
    }
    #endregion
    public int effectNum;

    public Vector3 spawnVelocity;
}
