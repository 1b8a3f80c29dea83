/*
 * Flies a collected resource token along a chain of waypoints into the inventory chest, and is
 * reused through ObjectPooler. The path comes from InventoryManager: tokens left of x = 0 follow
 * destinations and the others follow destinationsMine. A token may first rise by the popUp offset,
 * then waits startWait seconds before moving through the waypoints one by one. It shrinks on the
 * final leg and reports to the chest when it starts that leg. On arrival it credits UIManager with
 * its resType, restores its scale and returns to the pool.
 */
using UnityEngine;

public class ResourceMy : MonoBehaviour
{
    public int resType;
    public float speed = 20f;
    public int curTarget;
    public Transform[] targets;
    /// <summary>
    /// Scale captured in Awake so it can be restored before the token goes back to the pool.
    /// </summary>
    Vector3 startScale;
    float scaleDown = 0.4f;
    float endScale = 1f;
    public float startWait = 1f;
    float waitTime;
    public Vector3 popUp = Vector3.zero;
    Vector3 popupTarget;
    bool poppingUp;
    void Awake()
    {
        startScale = transform.localScale;
        waitTime = startWait;
    }

    // Use this for initialization
    void Start()
    {
        if(transform.position.x < 0)
        {
            targets = InventoryManager.info.destinations;
        }
        else
        {
            targets = InventoryManager.info.destinationsMine;
        }

        if(popUp != Vector3.zero)
        {
            popupTarget = transform.position + popUp;
            poppingUp = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(poppingUp)
        {
            transform.position = Vector3.MoveTowards(transform.position, popupTarget, Time.deltaTime * speed);
            if (Vector3.Distance(transform.position, popupTarget) < 0.01f)
            {
                poppingUp = false;
            }
            return;
        }
        if(startWait > 0) { startWait -= Time.deltaTime; return; }
        // An empty waypoint array leaves the token idle after its pop-up and wait.
        if(curTarget >= targets.Length) { return; }

        // Shrinks at 2 units of scale per second while the last waypoint is the current target, so
        // a full-size token reaches zero in about 0.5 seconds.
        if (endScale > 0 && curTarget >= targets.Length-1)
        {
            endScale -= Time.deltaTime*2;
            transform.localScale = new Vector3(endScale, endScale, endScale);
        }

        transform.position = Vector3.MoveTowards(transform.position, targets[curTarget].position, Time.deltaTime * speed);
        // Within 0.5 units counts as arrival. For three waypoints, reaching index 1 sets curTarget
        // to 2, which is the last index, so the chest check runs. Reaching index 2 makes curTarget
        // 3, which credits the resource and pools the token.
        if (Vector3.Distance(transform.position, targets[curTarget].position) < 0.5f)
        {
            curTarget++;
            if(curTarget == targets.Length-1)
            {
                //INVENTORY UPDATE !~~~
                InventoryManager.info.CheckChestOpened();
                //INVENTORY UPDATE ~~!
            }
            if (curTarget >= targets.Length)
            {
                UIManager.info.AddResource(resType);
                InventoryManager.info.PlayAudio(0, 1f, 0f);
                curTarget = 0;
                endScale = 1f;
                transform.localScale = startScale;
                ObjectPooler.info.AddToPool(transform);
            }    
        }
    }

    /// <summary>
    /// Chooses the path again and re-arms the pop-up and the wait, because a token taken from the
    /// pool may have been placed on the other side of x = 0.
    /// </summary>
    public void ResetAfterPool()
    {
        startWait = waitTime;
        if (transform.position.x < 0)
        {
            targets = InventoryManager.info.destinations;
        }
        else
        {
            targets = InventoryManager.info.destinationsMine;
        }

        if (popUp != Vector3.zero)
        {
            popupTarget = transform.position + popUp;
            poppingUp = true;
        }
    }
}
