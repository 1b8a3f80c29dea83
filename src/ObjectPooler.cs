/*
 * Keeps inactive objects as children of this object for reuse and records the types of pooled
 * resources and effects in two lists, so callers can check availability before asking. AddToPool
 * parents and deactivates an object and records its ResourceMy.resType or
 * DestroyAfterSeconds.myType. GetResource and GetEffect return the first child with a matching
 * type and reactivate it, removing one entry of that type from the list. info points at the most
 * recently awoken instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoBehaviour {

    public static ObjectPooler info;

    private List<int> resources = new List<int>();
    private List<int> effects = new List<int>();

    void Awake()
    {
        info = this;
    }

    public bool CheckResource(int type)
    {
        // One entry is added for each pooled object, so Contains tells whether at least one of
        // that type has been recorded.
        return resources.Contains(type);
    }

    public bool CheckEffect(int type)
    {
        return effects.Contains(type);
    }

    public GameObject GetResource(int type)
    {
        for (int i = 0; i < transform.childCount; i++)
            if (transform.GetChild(i).GetComponent<ResourceMy>() && transform.GetChild(i).GetComponent<ResourceMy>().resType == type)
            {
                resources.Remove(type);
                transform.GetChild(i).gameObject.SetActive(true);

                return transform.GetChild(i).gameObject;
            }

        // Null when no child has the requested type, with the list left unchanged.
        return null;
    }

    public GameObject GetEffect(int type)
    {
        for (int i = 0; i < transform.childCount; i++)
            if (transform.GetChild(i).GetComponent<DestroyAfterSeconds>() && transform.GetChild(i).GetComponent<DestroyAfterSeconds>().myType == type)
            {
                effects.Remove(type);
                transform.GetChild(i).gameObject.SetActive(true);

                return transform.GetChild(i).gameObject;
            }

        return null;
    }

    public void AddToPool(Transform obj)
    {
        obj.SetParent(transform);

        // An object with both components counts as a resource. An object with neither is still
        // parented and hidden but is not recorded, so the Check methods never report it.
        if (obj.GetComponent<ResourceMy>())
            resources.Add(obj.GetComponent<ResourceMy>().resType);
        else if (obj.GetComponent<DestroyAfterSeconds>())
            effects.Add(obj.GetComponent<DestroyAfterSeconds>().myType);

        obj.gameObject.SetActive(false);
    }
}
