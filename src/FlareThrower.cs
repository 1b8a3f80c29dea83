/*
 * Spawns flareAmount flare prefabs as children at random points inside the parent rect. They come
 * about flareTimer / flareAmount seconds apart with a ±20% jitter, and each gets a random scale of
 * 0.8 to 1.2. Each flare calls CheckFinished as it dies, and once all flares have been spawned and
 * the last one is leaving, the thrower destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlareThrower : MonoBehaviour {

    public GameObject flareEffectPrefab;
    public float flareTimer;
    public int flareAmount;
    public Transform flareTarget;

    private float timePerFlare;
    private float nextFlare;
    private float xPos;
    private float yPos;
    private float sca;
    private Vector2 boundaries;

	// Use this for initialization
	void Start () {
        // For example, flareTimer 2 with flareAmount 4 gives 0.5 seconds per flare, so each gap
        // falls between 0.4 and 0.6 seconds.
        timePerFlare = flareTimer / flareAmount;
        nextFlare = Time.time + timePerFlare;
        boundaries = transform.parent.GetComponent<RectTransform>().GetSize();
	}
	
	// Update is called once per frame
	void Update () {
        if (flareAmount <= 0)
            return;

		if (Time.time > nextFlare)
        {
            nextFlare = Time.time + timePerFlare *  Random.Range(0.8f, 1.2f);

            CreateFlare();
        }
	}

    private void CreateFlare()
    {
        // Offsets cover ±0.4 of the parent's width and height; a parent 500 wide gives x between
        // -200 and 200.
        xPos = Random.Range((-boundaries.x) * 0.4f, boundaries.x * 0.4f);
        yPos = Random.Range((-boundaries.y) * 0.4f, boundaries.y * 0.4f);

        GameObject flare = Instantiate(flareEffectPrefab, Vector3.zero, Quaternion.identity);
        flare.transform.SetParent(transform, false);
        sca = Random.Range(0.8f, 1.2f);
        flare.transform.localPosition = new Vector2(xPos, yPos);
        flare.transform.localScale = new Vector2(sca, sca);
        flareAmount--;
    }

    public void CheckFinished()
    {
        if (flareAmount <= 0)
        {
            // The dying flare is still a child when it calls this, so a count of 1 means it is the
            // last one.
            if (transform.childCount <= 1)
                Destroy(gameObject);
        }
    }
}
