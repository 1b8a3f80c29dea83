/*
 * Fires projectiles at objects belonging to the resource sources that this tower's item yields,
 * using one or more holders in turn. Start reads power, rate and yielded resources from the item
 * at index numInGame, then collects candidate targets from the water, tree and cave managers. Each
 * frame, Update performs one step for the current holder: pick a target, spawn a bullet, turn
 * toward the target, then shoot. State for each holder lives in parallel arrays indexed by
 * curTarget, which advances after every shot.
 */
using System.Collections.Generic;
using UnityEngine;

public class TowerShoot : MonoBehaviour {

    public GameObject[] bulletPrefab;
    public Transform[] bulletHolder;

    public int numInGame;
    public int shootPower = 5;
    public int shootRate = 3;
    public int[] shootTypes;

    ItemMy myItem;
    
    /// <summary>
    /// Candidate targets by source: 0 water, 1 trees, 2 cave; slot 3 is created but not filled
    /// here.
    /// </summary>
    List<List<Transform>> targets = new List<List<Transform>>();
    List<Transform> justTargets = new List<Transform>();

    /// <summary>
    /// Source indices that have at least one candidate, sorted ascending; PickTarget draws only
    /// from these.
    /// </summary>
    List<int> possibleTargetTypes = new List<int>();

    Transform[] target;
    GameObject[] bullet;

    int ranNum, ranNum2;

    float nextFire;

    public float rotSpeed=5f;
    public bool rotateToTarget = true;

    /// <summary>
    /// The facing toward each holder's target, fixed at the moment the target is picked.
    /// </summary>
    Quaternion[] _targetRot;

    Animator anim;
    AudioSource audios;

    public int curTarget;
	
	void Awake () {
        //anim
        if (GetComponent<Animator>())
        {
            anim = GetComponent<Animator>();
        }
        //audio
        audios = GetComponent<AudioSource>();

        //set targeted bullets
        target = new Transform[bulletHolder.Length];
        bullet = new GameObject[bulletHolder.Length];
        _targetRot = new Quaternion[bulletHolder.Length];
    }
    private void Start()
    {
        myItem = Gameinfo.info.items[numInGame].GetComponent<ItemMy>();
        shootTypes = myItem.yieldResources;
        shootPower = myItem.power;
        shootRate = myItem.perSecRate;

        
        for (int a = 0; a < 4; a++)
        {
            targets.Add(new List<Transform>());
        }

        // Each yielded resource is checked against the managers in the order water, tree, cave,
        // and only the first match adds targets.
        for(int i = 0; i < shootTypes.Length;i++)
        {
            if(WaterManager.info.myResources.Contains(shootTypes[i]))
            {
                // Water children start at index 1, so child 0 is never a target, and type 0 is
                // only offered when a second child exists.
                for (int j = 1; j < WaterManager.info.transform.childCount; j++)
                {
                    targets[0].Add(WaterManager.info.transform.GetChild(j));
                    if (!possibleTargetTypes.Contains(0))
                    {
                        possibleTargetTypes.Add(0);
                    }
                }
            }
            else if(TreeManager.info.myResources.Contains(shootTypes[i]))
            {
                for (int j = 0; j < TreeManager.info.transform.childCount; j++)
                {
                    targets[1].Add(TreeManager.info.transform.GetChild(j));
                    if (!possibleTargetTypes.Contains(1))
                    {
                        possibleTargetTypes.Add(1);
                    }
                }
            }
            else if (CaveManager.info.myResources.Contains(shootTypes[i]))
            {
                // The cave adds its single spawn point, so type 2 always has a candidate once it
                // matches.
                targets[2].Add(CaveManager.info.spawnPos);
                if (!possibleTargetTypes.Contains(2))
                {
                    possibleTargetTypes.Add(2);
                }
            }


        }

        if (possibleTargetTypes.Count > 0)
        {
            for (int j = 0; j < possibleTargetTypes.Count; j++)
            {
                Debug.Log("Before_PossibleTarget[" + j + "] = " + possibleTargetTypes[j]);
            }
            possibleTargetTypes.Sort(delegate (int a, int b)
            {
                return a.CompareTo(b);
            });
            Debug.Log(gameObject.name);
            for (int j = 0; j < possibleTargetTypes.Count; j++)
            {
                Debug.Log("PossibleTarget[" + j + "] = " + possibleTargetTypes[j]);
            }
        }

        //create just targets list
        for (int a = 0; a < targets.Count; a++)
        {
            for (int b = 0; b < targets[a].Count; b++)
            {
                justTargets.Add(targets[a][b]);
            }
        }
    }


    void Update () {
        // During the cooldown nothing happens, not even target picking.
        if (Time.time < nextFire)
        {
            return;
        }
        
        //target chosing
        if (target[curTarget] == null)
        {
            PickTarget();
        }
        //is bullet there?
        else if (bullet[curTarget] == null)
        {
            Reload();
        }
        
        //Rotate to face target
        else if (rotateToTarget && Quaternion.Angle(transform.rotation, _targetRot[curTarget]) > 1)
        {
            // RotateTowards limits the turn to rotSpeed degrees per second; the default of 5 needs
            // 18 seconds for a 90 degree turn.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, _targetRot[curTarget], Time.deltaTime * rotSpeed);
        }
        //time to shoot                    
        else if (!rotateToTarget || !(Quaternion.Angle(transform.rotation, _targetRot[curTarget]) > 1))
        {
            if (target[curTarget] && bullet[curTarget])
            {
                // The cooldown starts only after the last holder fires, so all holders shoot in
                // sequence and then wait shootRate seconds. With two holders and a rate of 3,
                // holders 0 and 1 fire a few frames apart and then pause for 3 seconds.
                if (curTarget == bulletHolder.Length-1)
                {
                    nextFire = Time.time + shootRate;
                }
                Shoot();                

            }
        }
    }

    void PickTarget()
    {
        
        // Subtracting 0.01 before flooring keeps the index inside the list: with 3 types the float
        // lies between 0 and 2.99, giving 0, 1 or 2. At least one possible type is required.
        ranNum = Mathf.FloorToInt(Random.Range(0, possibleTargetTypes.Count - 0.01f));
        ranNum2 = Mathf.FloorToInt(Random.Range(0, targets[possibleTargetTypes[ranNum]].Count - 0.01f));

        target[curTarget] = targets[possibleTargetTypes[ranNum]][ranNum2];

        Vector3 _target_lookat = target[curTarget].position - transform.position;
        _targetRot[curTarget] = Quaternion.LookRotation(_target_lookat);
    }
    public void Reload()
    {
        // Iterates backwards because DestroyImmediate removes each child at once, which would
        // shift the forward indices.
        for (int a = bulletHolder[curTarget].childCount - 1; a >= 0; a--)
        {
            DestroyImmediate(bulletHolder[curTarget].GetChild(a).gameObject);
        }
        // Passing false keeps the prefab's local placement under the holder.
        bullet[curTarget] = Instantiate(bulletPrefab[curTarget], bulletHolder[curTarget], false);
    }

    public void Shoot()
    {
        //play sound
        audios.PlayDelayed(0.2f);
        if (anim)
        {
            anim.SetTrigger("Shoot");
        }
        bullet[curTarget].GetComponent<ProjectileController>().SetTarget(target[curTarget], numInGame, 0.1f);
        // Detached so the bullet moves independently of the tower's rotation.
        bullet[curTarget].transform.SetParent(null);

        //reset bullet
        target[curTarget] = null;
        bullet[curTarget] = null;


        //up target
        curTarget++;
        if(curTarget == bulletHolder.Length)
        {
            curTarget = 0;
        }

    }
}
