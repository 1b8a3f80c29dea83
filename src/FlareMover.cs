/*
 * Grows a flare's scale by one unit per second from zero up to a random peak of 1.2 to 2 times its
 * starting scale, then shrinks it back to zero. At zero it asks the parent FlareThrower to check
 * for completion and destroys itself, so the parent must carry that component.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlareMover : MonoBehaviour {

    private float sca;
    private float maxSca;
    private bool scaleDown;

    // Use this for initialization
    void Start () {
        maxSca = Random.Range(transform.localScale.x * 1.2f, transform.localScale.x * 2f);
	}
	
	// Update is called once per frame
	void Update () {
		if (scaleDown)
        {
            sca -= Time.deltaTime;
            transform.localScale = new Vector2(sca, sca);

            if (sca <= 0)
            {
                transform.parent.GetComponent<FlareThrower>().CheckFinished();
                Destroy(gameObject);
            }
        }
        else
        {
            sca += Time.deltaTime;
            transform.localScale = new Vector2(sca, sca);

            if (sca >= maxSca)
                scaleDown = true;
        }
	}
}
