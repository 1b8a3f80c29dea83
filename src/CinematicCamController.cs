/*
 * Moves the camera from a fixed start pose through its waypoints in order. At each waypoint it
 * first waits waitTimes seconds, then moves at moveSpeed and eases the rotation toward targetRot
 * until it is within 0.1 units of the point. On first reaching the last waypoint it overwrites
 * that slot with the start pose and a 3 second wait, so the camera returns home once and then
 * stops. The arrays are used up in place, so the tour cannot replay without new values.
 */
using UnityEngine;

public class CinematicCamController : MonoBehaviour {

    public float[] moveSpeed;
    public float[] rotSpeed;
    public Vector3[] targetPos;
    public Vector3[] targetRot;
    public float[] waitTimes;

    private Vector3 startpos = new Vector3(0f, 4.55f, -9.26f);
    private Vector3 startRot = new Vector3(12.09f, 0f, 0f);
    private Quaternion targetQ;
    public int curTarget = 0;
    private bool backToStart;

	// Use this for initialization
	void Start () {
        transform.position = startpos;
        transform.rotation = Quaternion.Euler(startRot);

        targetQ = Quaternion.Euler(targetRot[curTarget]);
	}
	
	// Update is called once per frame
	void Update () {
        if (curTarget > targetPos.Length - 1)
            return;
        
        // The wait is counted down inside the array itself, so each waypoint pauses only once.
        if (waitTimes[curTarget] > 0f)
        {
            waitTimes[curTarget] -= Time.deltaTime;
            return;
        }

        transform.position = Vector3.MoveTowards(transform.position, targetPos[curTarget], Time.deltaTime * moveSpeed[curTarget]);
        // Lerp with a per-frame factor slows as it closes in, so the rotation may not be finished
        // when the position arrives; the next target then takes over.
        transform.rotation = Quaternion.Lerp(transform.rotation, targetQ, Time.deltaTime * rotSpeed[curTarget]);

        if (Vector3.Distance(transform.position, targetPos[curTarget]) < 0.1f)
        {
            curTarget++;

            // On the first overshoot the index steps back to the last slot and turns it into the
            // trip home. After that trip curTarget runs past the end and Update returns early from
            // then on.
            if (!backToStart && curTarget > targetPos.Length - 1)
            {
                curTarget--;
                backToStart = true;
                targetPos[curTarget] = startpos;
                targetRot[curTarget] = startRot;
                waitTimes[curTarget] = 3f;
            }

            // Needed because curTarget is one past the end once the trip home finishes.
            if (curTarget < targetRot.Length)
                targetQ = Quaternion.Euler(targetRot[curTarget]);
        }
	}
}
