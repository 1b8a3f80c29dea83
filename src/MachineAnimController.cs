/*
 * Fires every fireRate seconds: projectiles left under the holder are destroyed, one new one is
 * spawned there, and the "Shoot" trigger plays.
 */
using UnityEngine;

public class MachineAnimController : MonoBehaviour {

	public GameObject projectilePrefab;
	public Transform projectileHolder;
	public float fireRate = 3f;
	private Animator anim;
	private float nextFire;

	void Awake () {
		anim = GetComponent<Animator> ();
	}

	void Update () {
		if (Time.time > nextFire) {
			nextFire = Time.time + fireRate;
			Shoot ();
		}
	}

	void Shoot () {
		if (projectileHolder.childCount > 0) {
			// Counts down so removing children does not skip any.
			for (int i = projectileHolder.childCount - 1; i >= 0; i--) {
				Destroy (projectileHolder.GetChild (i).gameObject);
			}
		}

		Instantiate (projectilePrefab, projectileHolder.position, projectileHolder.rotation, projectileHolder);

		anim.SetTrigger ("Shoot");
	}
}
