/*
 * Turns screen touches into collection actions. For each touch that begins, it casts a ray from
 * this camera up to 100 units, unless the UI event system reports something under the touch. The
 * hit object's hierarchy decides the action: a cave on the parent, a tree on the grandparent,
 * water on the object or its parent, a UniversalResource on the object, or a crystal on an object
 * with no parent. Tap scores go to GameManagerMy, and an active ufm gets extra speed per tap. One
 * general effect spawns at every hit point.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class TapRay : MonoBehaviour
{
    Camera cam;
    Vector3 tempVector;

    void Awake()
    {
        cam = GetComponent<Camera>();
    }

    /// <summary>
    /// Tutorial 1 is shown once, when it is not yet in GameManagerMy.info.tutorialsSeen.
    /// </summary>
    void Start()
    {
        if (!GameManagerMy.info.tutorialsSeen.Contains(1))
        {
            TutorialManager.info.ShowTutorial(1);
        }
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            // Every touch that begins this frame is handled, so several fingers can collect at
            // once.
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    RaycastPos(Input.GetTouch(i).position);
                }
            }

        }
    }

    void RaycastPos(Vector3 pos)
    {
        if (IsPointerOverUIObject(pos))
        {
            return;
        }

        RaycastHit hit;
        Ray ray = cam.ScreenPointToRay(pos);

        if (Physics.Raycast(ray, out hit, 100f))
        {
            Debug.DrawRay(cam.transform.position, hit.point, Color.cyan);
            // Only objects with a parent count as resources. Parentless hits are checked for a
            // crystal instead.
            if (hit.transform.parent)
            {
                if (hit.transform.parent.GetComponent<CaveManager>())
                {
                    Nudger.info.NudgeObject(hit.transform);
                    hit.transform.parent.GetComponent<CaveManager>().PickOre();
                    Infopanel.info.SpawnFX(2, hit.point, Vector3.zero);
                    GameManagerMy.info.AddToScore(3, 1);
                    if (Gameinfo.info.ufmActive)
                    {
                        UIManager.info.ufm.AddSpeed();
                    }
                    
                }
                else if (hit.transform.parent.parent && hit.transform.parent.parent.GetComponent<TreeManager>())
                {
                    Nudger.info.NudgeObject(hit.transform);
                    hit.transform.parent.parent.GetComponent<TreeManager>().PickWood(hit.transform);
                    Infopanel.info.SpawnFX(1, hit.transform.position, hit.transform.eulerAngles);
                    GameManagerMy.info.AddToScore(2, 1);
                    if (Gameinfo.info.ufmActive)
                    {
                        UIManager.info.ufm.AddSpeed();
                    }
                }
                else if (hit.transform.GetComponent<WaterManager>())
                {
                    hit.transform.GetComponent<WaterManager>().PickWater(hit.point);
                    tempVector = cam.transform.position - hit.point;
                    Infopanel.info.SpawnFX(0, hit.point, Vector3.zero);
                    GameManagerMy.info.AddToScore(1, 1);
                    if (Gameinfo.info.ufmActive)
                    {
                        UIManager.info.ufm.AddSpeed();
                    }
                }
                else if (hit.transform.parent && hit.transform.parent.GetComponent<WaterManager>())
                {
                    hit.transform.parent.GetComponent<WaterManager>().PickWater(hit.point);
                    Infopanel.info.SpawnFX(0, hit.point, Vector3.zero);
                    GameManagerMy.info.AddToScore(1, 1);
                    if (Gameinfo.info.ufmActive)
                    {
                        UIManager.info.ufm.AddSpeed();
                    }
                }
                else if (hit.transform.GetComponent<UniversalResource>())
                {
                    hit.transform.GetComponent<UniversalResource>().PickOre();
                    Infopanel.info.SpawnFX(hit.transform.GetComponent<UniversalResource>().effectNum, hit.point, Vector3.zero);
                    if (Gameinfo.info.ufmActive)
                    {
                        UIManager.info.ufm.AddSpeed();
                    }
                }

                // Every tap on a parented object adds to score 0, whether or not a branch matched.
                GameManagerMy.info.AddToScore(0, 1);
            }
            else if (hit.transform.GetComponent<CrystalMy>())
            {
                hit.transform.GetComponent<CrystalMy>().PickCrystal();
            }
            // Runs for any hit, including crystals and objects that matched no branch.
            Infopanel.info.SpawnFX(3, hit.point, Vector3.zero);
        }
    }

    /// <summary>
    /// Reports true when any UI element lies under the handled touch's position; the raycast above
    /// is skipped in that case.
    /// </summary>
    bool IsPointerOverUIObject(Vector3 pos)
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);

        eventDataCurrentPosition.position = new Vector2(pos.x, pos.y);
        List<RaycastResult> results = new List<RaycastResult>();

        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        return results.Count > 0;
    }
}
