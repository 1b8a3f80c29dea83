/*
 * Queues on-screen messages and plays them one at a time. The messages are held in three parallel
 * lists: text, hold time and color index. A single coroutine types each message letter by letter,
 * holds it, then erases it, moving the background up or down as the wrapped line count changes.
 * When a message finishes it is dequeued and the next one starts. The class also places pooled or
 * new effect objects and attaches flare throwers to targets. Awake must run before any caller uses
 * the static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Infopanel : MonoBehaviour {

	/// <summary>
	/// Static instance assigned in Awake; if several exist, the last one to wake is the one callers
	/// reach.
	/// </summary>
	public static Infopanel info;
	/// <summary>
	/// Parallel with infoTimes and infoCols: index 0 is the message on screen, and all three must
	/// be added and removed together.
	/// </summary>
	public List<string> infoStrings;
	public List<float> infoTimes;
	public List<int> infoCols;
	private Text infoTXT;
	private Transform infoBG;
	private Coroutine infoR;
	private Vector2 screenSize;
	/// <summary>
	/// Palette indexed by the values in infoCols, so every queued color index must be below
	/// cols.Length.
	/// </summary>
	public Color[] cols;
	public GameObject[] fX3D;
	public GameObject flarePrefab;
	public GameObject[] crystals;
	private float tempNum;
	public float crystalSpawnChance = 10000f;

	void Awake () {
		info = this;
		// Relies on hierarchy order: child 0 is the background and child 1 carries the Text.
		infoBG = transform.GetChild (0);
		infoTXT = transform.GetChild (1).GetComponent<Text> ();
		infoStrings = new List<string> ();
		infoTimes = new List<float> ();
		infoCols = new List<int> ();
	}

	public void JustShowString(string message){
		// Shorthand for a 2 second hold in color index 3.
		ShowInfo (message, 2f, 3);
	}

	public void ShowInfo(string inf, float time, int col){

		// Text already queued or showing is dropped, along with its time and color.
		if (infoStrings.Contains (inf))
			return;

		screenSize = new Vector2 (Screen.width, Screen.height);

		// Keeps the text box at half the current screen width, e.g. a 1920 px wide screen gives
		// 960.
		if (infoTXT.GetComponent<RectTransform> ().GetWidth () != screenSize.x * 0.5f) {
			float width = screenSize.x * 0.5f;
			infoTXT.GetComponent<RectTransform> ().SetWidth (width);
		}

		infoStrings.Add (inf);
		infoTimes.Add (time);
		infoCols.Add (col);
		// Only one display coroutine runs; while it is active, new messages just wait in the
		// lists.
		if (infoR == null) {
			infoR = StartCoroutine (ShowingInfos ());
		}
		
	}

	IEnumerator ShowingInfos () {
		// Hold time is the requested time plus half a second, so JustShowString holds for 2.5 s.
		float tim = infoTimes [0] + 0.5f;
		int letter = 0;

		infoTXT.color = cols [infoCols [0]];
		infoBG.gameObject.SetActive (true);

		// Assumes the text starts empty, which the end of each run and CloseInfoText ensure; one
		// character is appended about every 0.01 s.
		while (infoTXT.text.Length < infoStrings [0].Length) {
			infoTXT.text += infoStrings [0] [letter];
			letter++;
			yield return new WaitForSeconds (0.01f);
			// Background sits at y = 240 - lines * 60, e.g. two wrapped lines put it at 120, so it
			// follows the text as it grows.
			if (infoBG.transform.localPosition.y != 240f -  infoTXT.cachedTextGenerator.lineCount * 60f)
				infoBG.transform.localPosition = new Vector2 (0f,  240f - infoTXT.cachedTextGenerator.lineCount * 60f);
		}

		yield return new WaitForSeconds (tim);

		// Erases one character per fixed update, moving the background back as lines disappear.
		while (infoTXT.text.Length > 0) {
			infoTXT.text = infoTXT.text.Substring (0, infoTXT.text.Length - 1);
			yield return new WaitForFixedUpdate();
			if (infoBG.transform.localPosition.y != 240f -  infoTXT.cachedTextGenerator.lineCount * 60f)
				infoBG.transform.localPosition = new Vector2 (0f,  240f - infoTXT.cachedTextGenerator.lineCount * 60f);
		}

		if (infoBG.transform.localPosition.y != 240f)
			infoBG.transform.localPosition = new Vector2 (0f, 240f);
		
		infoBG.gameObject.SetActive (false);

		// The entry is removed only after display, so ShowInfo's duplicate check also covers the
		// message being shown.
		infoR = null;
		infoTXT.text = string.Empty;
		infoStrings.RemoveAt (0);
		infoTimes.RemoveAt (0);
		infoCols.RemoveAt (0);

		if (infoStrings.Count > 0)
			infoR = StartCoroutine (ShowingInfos ());

		yield break;
	}

	/// <summary>
	/// Skips the current message: it stops the coroutine, clears the text, resets and hides the
	/// background, drops entry 0 and starts the next one, if any.
	/// </summary>
	public void CloseInfoText(){

		if (infoR != null) {
			StopCoroutine (infoR);
			infoR = null;
		}
		

		if (infoStrings.Count > 0) {
			infoTXT.text = string.Empty;

			if (infoBG.transform.localPosition.y != 240f)
				infoBG.transform.localPosition = new Vector2 (0f, 240f);
			
			infoBG.gameObject.SetActive (false);

			infoStrings.RemoveAt (0);
			infoTimes.RemoveAt (0);
			infoCols.RemoveAt (0);

			if (infoStrings.Count > 0)
				infoR = StartCoroutine (ShowingInfos ());
		}

	}

	/// <summary>
	/// Reuses a pooled effect of this type when the pool reports one is available. It falls back to
	/// instantiating fX3D[type] if there is none or the pool returns null. The result is unparented
	/// and its DestroyAfterSeconds is marked as a pool object of this type with a fresh timer, so
	/// every prefab in fX3D needs that component.
	/// </summary>
	public void SpawnFX (int type, Vector3 pos, Vector3 rot){
		GameObject temp;
		if (ObjectPooler.info.CheckEffect (type)) {
			temp = ObjectPooler.info.GetEffect (type);
			if (temp == null) {
				Debug.Log ("Object Was NULL");
				temp = Instantiate (fX3D [type], pos, Quaternion.Euler(rot));	
			}
			temp.transform.position = pos;
			temp.transform.rotation = Quaternion.Euler (rot);
		}  else {
			temp = Instantiate (fX3D [type], pos, Quaternion.Euler(rot));	
		}
		temp.transform.SetParent (null);
		temp.GetComponent<DestroyAfterSeconds> ().myType = type;
		temp.GetComponent<DestroyAfterSeconds> ().poolObject = true;
		temp.GetComponent<DestroyAfterSeconds> ().ResetTimer ();
	}

	public void CreateFlare(Transform target, int flareAmount, float flareTimer){
		GameObject temp = Instantiate (flarePrefab, Vector3.zero, Quaternion.identity);
		// Parented without keeping world position, so the flare sits at the target's origin.
		temp.transform.SetParent (target, false);
		temp.transform.localScale = Vector3.one;
		temp.GetComponent<FlareThrower> ().flareTarget = target;
		temp.GetComponent<FlareThrower> ().flareAmount = flareAmount;
		temp.GetComponent<FlareThrower> ().flareTimer = flareTimer;
	}
}
