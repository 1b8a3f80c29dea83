/*
 * Moves a helper unit that, while Gameinfo.info.ufmActive is true, harvests resources by itself.
 * ResetUFM starts a run. Update then acts on piecedTogether: at 0 it assembles child pieces; at 1
 * it picks targets with NextTarget, flies to each and works it through Shoot and ShootTarget until
 * resToMineAmount targets are done, then follows the crashPath waypoints and returns to its start
 * pose; at 2 it moves the pieces back apart and clears ufmActive. In dragon mode the piece phases
 * are skipped and the run ends at the start pose. curSpeed is raised by AddSpeed and decays back
 * to speed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DigitalRuby.LightningBolt;

public class UFMController : MonoBehaviour
{
    public bool dragon;
    public float speed = 0.5f;
    [SerializeField]
    float curSpeed = 0.5f;
    public float maxSpeed = 3;
    public LightningBoltScript lightning;
    public ParticleSystem shootParticles;
    Transform target;
    Vector3 targetPos;
    float tempNum;
    int tempNumInt;
    /// <summary>
    /// Targets finished in this run; mining continues while it is below resToMineAmount.
    /// </summary>
    public int curTarget;
    public int resToMineAmount = 20;
    /// <summary>
    /// Per-target countdown, set when Shoot is first called for a target.
    /// </summary>
    float waitAfterShot = 0.5f;
    Vector3 myStartPos;
    Quaternion myStartRot;
    bool attacking;
    Vector3 tempVec3;
    bool shot;
    /// <summary>
    /// Seconds between zaps on one target: 1 for the dragon, the lightning duration otherwise.
    /// </summary>
    float zapInterval;
    float nextZap;
    public Color[] cols;
    /// <summary>
    /// Makes the timer change colour only once per run; ResetUFM clears it.
    /// </summary>
    bool Remaining10;
    bool canMine ;
    bool canWater ;

    public float timeToPieceTogether = 1;
    /// <summary>
    /// 0 means assembling, 1 flying and mining, 2 moving pieces apart. The dragon starts at 1 and
    /// never uses 0 or 2.
    /// </summary>
    public int piecedTogether;
    int tempInt;
    Quaternion tempQua;
    playerControl playCon;
    AudioSource audios;
    public AudioClip[] audioClips;
    /// <summary>
    /// Starting local positions and rotations of the pieces, recorded in Start by child index, so
    /// the child count and order must not change afterwards.
    /// </summary>
    List<Vector3> piecePos = new List<Vector3>();
    List<float> pieceSpeeds = new List<float>();
    List<Quaternion> pieceRot = new List<Quaternion>();

    public Transform crashPath;
    public Transform[] rotateWhileMoving;
    public float rotSpeed = 10;
    int crashTarget;

    void Awake()
    {
        // Recorded in Awake before any movement; the return leg and the dragon's final rotation go
        // back to this pose.
        myStartPos = transform.position;
        myStartRot = transform.rotation;
        audios = GetComponent<AudioSource>();
        curSpeed = speed;
    }

    void Start()
    {
        if (dragon)
        {
            zapInterval = 1;
            playCon = GetComponent<playerControl>();
            piecedTogether = 1;
        }
        else
        {
            // Non-dragon mode needs lightning assigned here.
            zapInterval = lightning.Duration;
            for (int i = 0; i < transform.childCount; i++)
            {
                piecePos.Add(transform.GetChild(i).localPosition);
                pieceRot.Add(transform.GetChild(i).rotation);
                pieceSpeeds.Add(0);
            }
        }
    }

    void Update()
    {
        if (Gameinfo.info.ufmActive)
        {
            // pieceSpeeds is zeroed every frame before one step is added, so each frame moves a
            // piece deltaTime/timeToPieceTogether*10 units. For example, at 60 fps with
            // timeToPieceTogether 1, that is about 0.167 units per frame. The phase ends once
            // every child is within 0.001 of its local origin.
            if (piecedTogether == 0)
            {
                tempInt = 0;
                for (int i = 0; i < pieceSpeeds.Count; i++)
                {
                    pieceSpeeds[i] = 0;
                }

                // Indexes pieceSpeeds by child index, which relies on the list built in Start
                // having one entry per child.
                for (int i = 0; i < transform.childCount; i++)
                {
                    pieceSpeeds[i] += Time.deltaTime / timeToPieceTogether;
                    transform.GetChild(i).localPosition = Vector3.MoveTowards(transform.GetChild(i).localPosition, Vector3.zero, pieceSpeeds[i] * 10);

                    transform.GetChild(i).rotation = Quaternion.Lerp(transform.GetChild(i).rotation, Quaternion.identity, pieceSpeeds[i]);

                    if (Vector3.Distance(transform.GetChild(i).localPosition, Vector3.zero) < .001f)
                    {
                        tempInt += 1;
                    }

                }

                if (tempInt == transform.childCount)
                {
                    piecedTogether = 1;
                }
            }
            else if (piecedTogether == 2)
            {
                // Same stepping as assembly but three times faster, toward the recorded poses.
                // Once every piece arrives, the run ends, and the state returns to 0 so the next
                // run assembles again.
                tempInt = 0;
                for (int i = 0; i < pieceSpeeds.Count; i++)
                {
                    pieceSpeeds[i] = 0;
                }

                for (int i = 0; i < transform.childCount; i++)
                {
                    pieceSpeeds[i] += Time.deltaTime / timeToPieceTogether * 3;
                    transform.GetChild(i).localPosition = Vector3.MoveTowards(transform.GetChild(i).localPosition, piecePos[i], pieceSpeeds[i] * 10);

                    transform.GetChild(i).rotation = Quaternion.Lerp(transform.GetChild(i).rotation, pieceRot[i], pieceSpeeds[i]);

                    if (Vector3.Distance(transform.GetChild(i).localPosition, piecePos[i]) < .001f)
                    {
                        tempInt += 1;
                    }

                }

                if (tempInt == transform.childCount)
                {
                    Gameinfo.info.ufmActive = false;
                    curTarget = 0;
                    crashTarget = 0;

                    piecedTogether = 0;
                }
            }
            else
            {
                // With no target, one is picked. Within 5 units of the hover point, Shoot runs.
                // Otherwise the Lerp covers a deltaTime*curSpeed fraction of the remaining
                // distance, slowing as it nears: at 60 fps with curSpeed 0.5, that is about 0.8%
                // per frame.
                if (curTarget < resToMineAmount)
                {
                    if (target == null)
                    {
                        NextTarget();
                    }
                    else if (Vector3.Distance(transform.position, targetPos) < 5)
                    {
                        Shoot();
                    }
                    else
                    {
                        transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * curSpeed);
                        if (dragon)
                        {
                            tempQua = Quaternion.LookRotation(targetPos - transform.position);
                            transform.rotation = Quaternion.Slerp(transform.rotation, tempQua, Time.deltaTime * curSpeed * 10);
                        }
                        else
                        {
                            for (int i = 0; i < rotateWhileMoving.Length; i++)
                            {
                                // Rotates a fixed rotSpeed degrees per frame, so spin rate depends
                                // on frame rate; Shoot flips the direction after each target.
                                rotateWhileMoving[i].Rotate(Vector3.up, rotSpeed);
                            }
                        }
                    }
                }
                else if (crashTarget < crashPath.childCount)
                {
                    // After the last target, crashPath children are visited in order at
                    // curSpeed*50 units per second. Coming within 0.1 of one advances to the next
                    // and nudges the unit.
                    transform.position = Vector3.MoveTowards(transform.position, crashPath.GetChild(crashTarget).position, Time.deltaTime * curSpeed * 50);
                    if (dragon)
                    {
                        tempQua = Quaternion.LookRotation(crashPath.GetChild(crashTarget).position - transform.position);
                        transform.rotation = Quaternion.Slerp(transform.rotation, tempQua, Time.deltaTime * curSpeed * 5);
                    }

                    if (Vector3.Distance(transform.position, crashPath.GetChild(crashTarget).position) < .1f)
                    {
                        crashTarget += 1;
                        Nudger.info.NudgeObject(transform);
                    }
                }
                else
                {
                    // After the waypoints, the unit returns to its start position. On arrival it
                    // plays clip 1 and hides the timer. The dragon ends the run right away, while
                    // the other mode moves to state 2 to take its pieces apart.
                    transform.position = Vector3.MoveTowards(transform.position, myStartPos, Time.deltaTime * curSpeed * 30);
                    if (dragon)
                    {
                        transform.rotation = Quaternion.Slerp(transform.rotation, myStartRot, Time.deltaTime * curSpeed * 10);
                    }


                    if (Vector3.Distance(transform.position, myStartPos) < .1f)
                    {
                        audios.clip = audioClips[1];
                        audios.Play();
                        UIManager.info.specialTimers[1].transform.parent.gameObject.SetActive(false);
                        if (dragon)
                        {
                            transform.rotation = myStartRot;
                            playCon.Sleep();
                            Gameinfo.info.ufmActive = false;
                            curTarget = 0;
                            crashTarget = 0;
                            return;
                        }
                        else
                        {
                            piecedTogether = 2;
                        }
                    }
                }


                // Decays at 0.05 per second, clamped at speed: going from 3 down to 0.5 takes 50
                // seconds.
                if (curSpeed > speed)
                {
                    curSpeed -= Time.deltaTime * 0.05f;

                    if (curSpeed < speed)
                    {
                        curSpeed = speed;
                    }
                }
            }

        }
    }

    /// <summary>
    /// Called every frame while in range. The first call arms the shot and sets the wait, for
    /// example (3 - 0.5) * 0.4 = 1 second with the defaults. Later calls count down. Each time the
    /// wait drops below nextZap while still above 0.3, it zaps and harvests, then schedules the
    /// next zap zapInterval later. With the dragon's interval of 1, that example gives one zap per
    /// target. If the starting wait is 0.3 or less, no zap fires. When the wait reaches 0, the
    /// target counts as done.
    /// </summary>
    void Shoot()
    {
        if (!shot)
        {
            shot = true;
            nextZap = 1;
            waitAfterShot = (maxSpeed - speed) * 0.4f;
            if (dragon)
            {
                playCon.FlyFlameAttack();
                shootParticles.Play();
                PlayAudio(0, .5f);
            }
        }
        else
        {
            waitAfterShot -= Time.deltaTime;

            if (waitAfterShot > 0.3f && waitAfterShot < nextZap)
            {
                nextZap = waitAfterShot - zapInterval;

                if (dragon)
                {
                    playCon.FlyFlameAttackStop();
                }
                else
                {
                    lightning.ZapLightning(transform.position, target.position);
                }

                StartCoroutine(ShootTarget());
            }

            if (waitAfterShot <= 0)
            {
                waitAfterShot = 1;
                curTarget += 1;
                target = null;
                shot = false;

                // The timer shows how many targets remain and is hidden at zero; at 10 or fewer it
                // switches to cols[1].
                if (curTarget >= resToMineAmount)
                {
                    UIManager.info.specialTimers[1].text = string.Empty;
                    UIManager.info.specialTimers[1].transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    UIManager.info.specialTimers[1].text = (resToMineAmount - curTarget).ToString();
                }

                if (!Remaining10)
                {
                    if (resToMineAmount - curTarget <= 10)
                    {
                        UIManager.info.specialTimers[1].color = cols[1];
                        Remaining10 = true;
                    }
                }

                // Flips the spin of rotateWhileMoving for the next flight leg.
                rotSpeed *= -1;
                if (dragon)
                {
                    playCon.FlyForward();
                }
            }
        }
    }

    /// <summary>
    /// Waits one physics step, then checks the target's parent for a CaveManager, then a
    /// TreeManager, then a WaterManager, and finally the target itself for a UniversalResource. The
    /// first match is harvested and plays its effect: 2 for ore, 1 for wood, 0 for water, or the
    /// resource's own effectNum.
    /// </summary>
    IEnumerator ShootTarget()
    {

        yield return new WaitForFixedUpdate();
        if (target.parent.GetComponent<CaveManager>())
        {
            Nudger.info.NudgeObject(target.transform);
            target.parent.GetComponent<CaveManager>().PickOre();
            Infopanel.info.SpawnFX(2, target.position, Vector3.zero);
        }
        else if (target.transform.parent.GetComponent<TreeManager>())
        {
            Nudger.info.NudgeObject(target.transform);
            target.parent.GetComponent<TreeManager>().PickWood(target.transform);
            Infopanel.info.SpawnFX(1, target.position, target.eulerAngles);
        }
        else if (target.parent.GetComponent<WaterManager>())
        {
            target.parent.GetComponent<WaterManager>().PickWater(target.position);
            Infopanel.info.SpawnFX(0, target.position, Vector3.zero);
        }
        else if (target.GetComponent<UniversalResource>())
        {
            target.GetComponent<UniversalResource>().PickOre();
            Infopanel.info.SpawnFX(target.GetComponent<UniversalResource>().effectNum, target.position, Vector3.zero);
        }
    }

    /// <summary>
    /// canMine is set if any active tool has type 1, and canWater if any has type 2. A roll in 0..3
    /// then picks: below 1 goes to water if canWater, below 2 goes to the cave if canMine, and
    /// anything else goes to a tree. With both tools each is about one in three; with neither,
    /// every pick is a tree.
    /// </summary>
    void NextTarget()
    {
        canMine = false;
        canWater = false;
        for (int i = 0; i < Gameinfo.info.activeTools.Count; i++)
        {
            if (Gameinfo.info.items[Gameinfo.info.activeTools[i]].GetComponent<ItemMy>().type == 1)
            {
                canMine = true;
            }
        }

        for (int i = 0; i < Gameinfo.info.activeTools.Count; i++)
        {
            if (Gameinfo.info.items[Gameinfo.info.activeTools[i]].GetComponent<ItemMy>().type == 2)
            {
                canWater = true;
            }
        }
        tempNum = Random.Range(0f, 3f);

        if (canWater && tempNum < 1)
        {
            // Skips child 0: with 5 children, the range runs 0 to 3.99, flooring gives 0 to 3, and
            // +1 picks children 1 to 4.
            tempNumInt = Mathf.FloorToInt(Random.Range(0, WaterManager.info.transform.childCount - 1.01f));
            target = WaterManager.info.transform.GetChild(tempNumInt + 1);
            tempVec3 = WaterManager.info.transform.GetChild(tempNumInt + 1).position;
            if (dragon)
            {
                // The hover point is set above the target; the dragon hovers lower than the other
                // mode.
                tempVec3.y += 5;
            }
            else
            {
                tempVec3.y += 10;
            }
            targetPos = tempVec3;
        }
        else if (canMine && tempNum < 2f)
        {
            // Mining always targets the cave's first child.
            target = CaveManager.info.transform.GetChild(0);
            tempVec3 = CaveManager.info.transform.GetChild(0).position;

            if (dragon)
            {
                tempVec3.y += 10;
            }
            else
            {
                tempVec3.y += 15;
            }
            targetPos = tempVec3;
        }
        else
        {
            // Any tree child can be picked: with 4 children the floor gives 0 to 3.
            tempNumInt = Mathf.FloorToInt(Random.Range(0, TreeManager.info.transform.childCount - 0.01f));
            target = TreeManager.info.transform.GetChild(tempNumInt);
            tempVec3 = TreeManager.info.transform.GetChild(tempNumInt).position;
            if (dragon)
            {
                tempVec3.y += 10;
            }
            else
            {
                tempVec3.y += 15;
            }
            targetPos = tempVec3;
        }
    }

    public void ResetUFM()
    {
        UIManager.info.specialTimers[1].transform.parent.gameObject.SetActive(true);
        // Computed before curTarget is zeroed below; every finished run has already zeroed it, so
        // this shows resToMineAmount.
        UIManager.info.specialTimers[1].text = (resToMineAmount - curTarget).ToString();
        UIManager.info.specialTimers[1].color = cols[0];
        Remaining10 = false;
        curTarget = 0;
        crashTarget = 0;
        // Setting this is what makes Update start the run; non-dragon mode begins at state 0 and
        // assembles first.
        Gameinfo.info.ufmActive = true;
        audios.clip = audioClips[0];
        audios.Play();
        if (dragon)
        {
            playCon.TakeOff();
            PlayAudio(1, 0);
        }
    }

    public void AddSpeed()
    {
        // Each call adds 0.1, capped at maxSpeed: 2.95 becomes 3, not 3.05.
        curSpeed += 0.1f;
        if (curSpeed > maxSpeed)
        {
            curSpeed = maxSpeed;
        }

    }

    public void PlayAudio(int num, float delay)
    {
        // Plays only when sfxOn is set; the clips started directly in ResetUFM and Update ignore
        // this setting.
        if (GameManagerMy.info.sfxOn)
        {
            audios.clip = audioClips[num];
            audios.PlayDelayed(delay);
        }
    }
}
