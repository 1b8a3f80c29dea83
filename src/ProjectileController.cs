/*
 * Moves a thrown projectile toward a target transform after an optional start delay. When it comes
 * within 0.1 units, it credits a collection on whichever resource the target belongs to, chosen by
 * checking the target's parent for a water, tree or cave manager and then the target itself for a
 * UniversalResource. Each branch spawns its own effect. After the hit the projectile stops moving,
 * plays its sound 0.2 seconds later and destroys itself after one second.
 */
using UnityEngine;

public class ProjectileController : MonoBehaviour
{
    public Transform target;
    public float speed;
    public int machineType;
    /// <summary>
    /// Seconds left before the projectile starts moving; Update counts it down first.
    /// </summary>
    float delayShoot;
    // Use this for initialization
    void Start()
    {
  
    }

    // Update is called once per frame
    void Update()
    {
        // A null target means either no SetTarget call yet or a hit already delivered, so the
        // projectile then does nothing.
        if(target)
        {
            if (delayShoot > 0) { delayShoot -= Time.deltaTime; return; }

            transform.position = Vector3.MoveTowards(transform.position, target.position, Time.deltaTime * speed);
            if (Vector3.Distance(transform.position, target.position) < 0.1f)
            {
                // The checks run in a fixed order and only the first match is credited, so a
                // target whose parent has a WaterManager never reaches the later branches.
                if (target.parent.GetComponent<WaterManager>())
                {
                    target.parent.GetComponent<WaterManager>().PickIdle(machineType, transform.position);
                    Infopanel.info.SpawnFX(0, transform.position, transform.eulerAngles);
                }   
                else if (target.parent.GetComponent<TreeManager>())
                {
                    target.parent.GetComponent<TreeManager>().PickIdle(machineType, target);
                    Infopanel.info.SpawnFX(1, transform.position, transform.eulerAngles);
                }
                else if (target.parent.GetComponent<CaveManager>())
                {
                    target.parent.GetComponent<CaveManager>().PickIdle(machineType);
                    Infopanel.info.SpawnFX(2, transform.position, transform.eulerAngles);
                }
                else if (target.GetComponent<UniversalResource>())
                {
                    target.GetComponent<UniversalResource>().PickIdle(machineType);
                    Infopanel.info.SpawnFX(target.GetComponent<UniversalResource>().effectNum, transform.position, transform.eulerAngles);
                }

                // Clearing the target makes the hit fire once, because later frames fail the check
                // at the top of Update.
                target = null;
                GetComponent<AudioSource>().PlayDelayed(0.2f);
                Invoke("DestroyMe", 1f);
            }
            
        }
        
    }

    /// <summary>
    /// The delay adds to any delay already pending instead of replacing it.
    /// </summary>
    public void SetTarget(Transform tar, int machineTyp, float delay)
    {
        delayShoot += delay;
        machineType = machineTyp;
        target = tar;
    }

    void DestroyMe()
    {
        Destroy(gameObject);
    }
}
