using UnityEngine;

/// <summary>
/// Once timerMax seconds have passed, a pooled object goes back to ObjectPooler; any other object
/// is destroyed.
/// </summary>
public class DestroyAfterSeconds : MonoBehaviour {

    /// <summary>
    /// Starts at timerMax, and again each time ResetTimer is called.
    /// </summary>
    private float timer = 1.0f;
    public float timerMax = 1.0f;
    public bool poolObject;
    public int myType = -1;

    void Awake () {
        timer = timerMax;
    }

    // Update is called once per frame
    void Update () {

        if (timer > 0)
            timer -= Time.deltaTime;
        else
        {
            if (poolObject)
                ObjectPooler.info.AddToPool(transform);
            else
                Destroy(gameObject);
        }
	}

    /// <summary>
    /// Call this when the object is reused from the pool so that the lifetime and the particles
    /// restart.
    /// </summary>
    public void ResetTimer()
    {
        timer = timerMax;

        if (GetComponent<ParticleSystem>())
            GetComponent<ParticleSystem>().Play();
    }
}
