/*
 * Briefly shakes transforms. Each nudged object gets a random tilt every frame for nudgeTimer
 * seconds, keeping its yaw, then returns to the rotation recorded when it was first added.
 * Per-object data sits in three parallel lists, and a single coroutine serves them all and ends
 * once the lists are empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Nudger : MonoBehaviour {

	public static Nudger info;
	List<Transform> objs = new List<Transform>();
	List<Vector3> objsStartRot = new List<Vector3>();
	List<float> objsTimers = new List<float>();
	private Coroutine NudgeR;
	private Vector3 rot;
	public float nudgeAmount = 1f;
	public float nudgeTimer = 0.5f;

	void Awake () {
		info = this;
	}

	public void NudgeObject(Transform obj){
		if (objs.Contains (obj)) {
			// Nudging an object already shaking only restarts its timer; its recorded start
			// rotation stays.
			objsTimers [objs.IndexOf (obj)] = nudgeTimer;
		} else {
			objs.Add (obj);
			objsStartRot.Add (obj.eulerAngles);
			objsTimers.Add (nudgeTimer);
		}

		if (NudgeR == null) {
			NudgeR = StartCoroutine (Nudging ());
		}
	}

	IEnumerator Nudging (){
		while (true) {
			for (int i = objs.Count - 1; i >= 0; i--) {
				// X and z tilt lie within a sphere of radius nudgeAmount, e.g. up to 1 degree by
				// default; y keeps the current yaw.
				rot = Random.insideUnitSphere * nudgeAmount;
				rot.y = objs [i].eulerAngles.y;
				objs [i].eulerAngles = rot;
				objsTimers [i] -= Time.deltaTime;
				if (objsTimers [i] <= 0) {
					objs [i].eulerAngles = objsStartRot [i];
					objs.RemoveAt (i);
					objsStartRot.RemoveAt (i);
					objsTimers.RemoveAt (i);
				}
				if (objs.Count == 0) {
					NudgeR = null;
					yield break;
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Disabling the object stops its coroutines, so shaking resumes here for any objects still
	/// listed.
	/// </summary>
	void OnEnable(){
		if (objs.Count > 0) {
			try {
				if (NudgeR != null) {
					StopCoroutine (NudgeR);
				}
			} catch {
			}
			NudgeR = StartCoroutine (Nudging ());
		}
	}
}
