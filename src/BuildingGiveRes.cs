/*
 * Periodically spawns one resource object at spawnPos, at a random interval around spawnRate. Each
 * spawn takes a pooled object when ObjectPooler reports one and instantiates the prefab otherwise.
 * The object is then given a random scale and reset through ResourceMy.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingGiveRes : MonoBehaviour {

    public List<int> resToGive;
    private float timer;
    public float spawnRate = 10;
    private float spawnRandomizer = 0.5f, ranScale;
    public Transform spawnPos;
    private int ran, ran2;
    public Vector3 popUp;
    private AudioSource audios;
    public AudioClip[] audioClips;

    void Awake()
    {
        audios = GetComponent<AudioSource>();
        // The jitter is 20% of spawnRate; with spawnRate 10, each wait is drawn from 8 to 12
        // seconds.
        spawnRandomizer = spawnRate * 0.2f;
        timer = Random.Range(spawnRate - spawnRandomizer, spawnRate + spawnRandomizer);
    }

	void Update () {
        if(timer > 0)
        {
            timer -= Time.deltaTime;
        }
        else
        {
            GiveResource();
        }
	}


    void GiveResource()
    {
        timer = Random.Range(spawnRate - spawnRandomizer, spawnRate + spawnRandomizer);
        ran = Random.Range(0, 100);
        // Walks resToGive in order, skipping each entry when ran2 is 0–3 (4 in 10). The last entry
        // is never skipped, so exactly one resource is given. With three entries the odds are 60%,
        // 24% and 16%.
        for(int i = 0; i < resToGive.Count; i++)
        {
            ran2 = Random.Range(0, 10);
            if (ran2 <= 3 && i < resToGive.Count-1)
            {
                continue;
            }
            GiveResource(resToGive[i]);
            break;
        }
        PlayAudio(0);
    }

    public void GiveResource(int type)
    {
        GameObject res;
        // GetResource can still return null after CheckResource succeeds; the prefab is
        // instantiated in that case.
        if (ObjectPooler.info.CheckResource(type))
        {
            res = ObjectPooler.info.GetResource(type);
            if (res == null)
            {
                res = Instantiate(Gameinfo.info.resPrefabs[type], spawnPos.position, Quaternion.identity);
            }
            res.transform.position = spawnPos.position;
        }
        else
        {
            res = Instantiate(Gameinfo.info.resPrefabs[type], spawnPos.position, Quaternion.identity);
        }
        res.transform.SetParent(null);
        ranScale = Random.Range(0.5f, 1.2f);
        // Multiplies the existing scale rather than setting it, by a factor from 0.5 to 1.2.
        res.transform.localScale *= ranScale;
        // A zero popUp leaves the resource's own popUp value in place.
        if (popUp != Vector3.zero)
        {
            res.GetComponent<ResourceMy>().popUp = popUp; 
        }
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
}
