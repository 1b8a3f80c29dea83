/*
 * Lists the resources needed for the next town level under child 0, showing owned/required for
 * each. Each count turns costCols[1] once met and costCols[0] otherwise, refreshed every 0.2 s.
 * The list appears only while boughtStuff[1] is nonzero and the town is below its max level, and
 * ShowTownCost toggles that flag. nextCost[0] holds resource ids and nextCost[1] the required
 * amounts at the same index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NextTownLevelInfo : MonoBehaviour {

	public static NextTownLevelInfo info;
	public GameObject resPrefab;
	public Color[] costCols;
	List<List<int>> nextCost = new List<List<int>>();
	private bool showtownCost;

	void Awake () {
		info = this;
	}

	public void ResetPanel(){
		// Can be stopped by name because it is started by name at the end of this method.
		StopCoroutine ("UpdateValues");
		for (int i = transform.GetChild (0).childCount - 1; i >= 0; i--) {
			// Destroyed immediately so old rows are gone before UpdateValues indexes the new ones
			// by position.
			DestroyImmediate (transform.GetChild (0).GetChild (i).gameObject);
		}

		if (ScoreManagerMy.info.boughtStuff [1] == 0 || Gameinfo.info.currentTownLevel >= TownManager.info.maxTownlevel) {
			return;
		}

		nextCost = TownManager.info.GetNextLevelCost (Gameinfo.info.currentTownLevel);

		if (nextCost == null)
			return;
		
		for (int i = 0; i < nextCost [0].Count; i++) {
			Debug.Log ("NextCost : " + nextCost[0][i]);
			GameObject temp = Instantiate (resPrefab, Vector2.zero, Quaternion.identity);
			temp.transform.SetParent (transform.GetChild (0), false);
			temp.transform.localScale = Vector3.one;
			// Copied into a local so each button's listener shows its own resource name.
			string inf = Gameinfo.info.resPrefabs[nextCost[0][i]].name;
			temp.GetComponent<Button>().onClick.AddListener(()=>AudioControllerMy.info.PlayEffect(0));
			temp.GetComponent<Button>().onClick.AddListener(()=>Infopanel.info.ShowInfo(inf, 1f, 3));
			// e.g. 12 owned of 30 required reads "12/30".
			temp.transform.GetChild (0).GetComponent<Text> ().text = Gameinfo.info.resAmount [nextCost [0][i]] + "/" + nextCost [1][i];
			temp.transform.GetChild (1).GetComponent<Image> ().sprite = Gameinfo.info.resImgs [nextCost [0][i]];
		}

		StartCoroutine ("UpdateValues");
	}

	IEnumerator UpdateValues(){
		while (true) {
			// Guards the empty list ShowTownCost assigns before rebuilding.
			if (nextCost != null && nextCost.Count > 0) {
				for (int i = 0; i < nextCost [0].Count; i++) {
					transform.GetChild (0).GetChild (i).GetChild (0).GetComponent<Text> ().text = Gameinfo.info.resAmount [nextCost [0][i]] + "/" + nextCost [1][i];
					if (Gameinfo.info.resAmount [nextCost [0][i]] >= nextCost [1][i]) {
						transform.GetChild (0).GetChild (i).GetChild (0).GetComponent<Text> ().color = costCols [1];
					} else {
						transform.GetChild (0).GetChild (i).GetChild (0).GetComponent<Text> ().color = costCols [0];
					}
				}
			}
			yield return new WaitForSeconds (0.2f);
		}
	}

	public void ShowTownCost(){
		// Flips the flag between 1 and 0; any value other than 1 becomes 1.
		if (ScoreManagerMy.info.boughtStuff [1] == 1) {
			nextCost = new List<List<int>> ();
			ScoreManagerMy.info.boughtStuff [1] = 0;
			ResetPanel ();
		} else {
			nextCost = new List<List<int>> ();
			ScoreManagerMy.info.boughtStuff [1] = 1;
			ResetPanel ();
		}
	}

	/// <summary>
	/// On enable the rebuild waits one fixed step; OnDisable stops it and UpdateValues.
	/// </summary>
	IEnumerator WaitABit(){
		yield return new WaitForFixedUpdate ();
		ResetPanel ();
	}

	void OnEnable () {
		StartCoroutine (WaitABit ());
	}

	void OnDisable () {
		StopAllCoroutines ();
	}
}
