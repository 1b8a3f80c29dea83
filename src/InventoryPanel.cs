/*
 * Builds one row under resHolder for each resource in the unlock order. Rows are added only for
 * resources not yet seen, so row i always matches gotResources[i]. An endless coroutine started on
 * each enable refreshes amounts and adds newly unlocked rows. It also shows attention marks for
 * fresh unlocks, clearing that list, and keeps the slider in step with the scroll view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class InventoryPanel : MonoBehaviour {

	public GameObject resPrefab;
	public Transform resHolder;
	public Slider slider;
	public ScrollRect scrollRect;

	/// <summary>
	/// Resource ids that already have a row, in the same order as resHolder's children.
	/// </summary>
	List<int> gotResources = new List<int>();
	private int activeAttentionMarks = 0;

	void Start(){
		StartCoroutine (ScrollSetup ());
	}

	void SetupPanel(){
		//First check for unlocked resources
		for (int i = 0; i < Gameinfo.info.resUnlockOrder.Count; i++) {
			// The Contains check lets SetupPanel run repeatedly and add only new unlocks.
			if (!gotResources.Contains(Gameinfo.info.resUnlockOrder[i])) {
				Debug.Log ("Adding to Inventory Panel");
				//New Resource that has been unlocked
				gotResources.Add(Gameinfo.info.resUnlockOrder[i]);

				GameObject temp = Instantiate (resPrefab, Vector3.zero, Quaternion.identity, resHolder);
				temp.transform.localScale = Vector3.one;
				// Row layout: child 0 image with name text at child 0 and attention mark at child
				// 1; child 1 of the row holds the amount.
				temp.transform.GetChild (0).GetComponent<Image> ().sprite = Gameinfo.info.resImgs [Gameinfo.info.resUnlockOrder[i]];
				temp.transform.GetChild (0).GetChild (0).GetComponent<Text> ().text = Gameinfo.info.resPrefabs [Gameinfo.info.resUnlockOrder[i]].name;
				temp.transform.GetChild (1).GetComponent<Text> ().text = Gameinfo.info.resAmount [Gameinfo.info.resUnlockOrder[i]].ToString();

				slider.value = scrollRect.verticalNormalizedPosition;
			}
		}
	}

	IEnumerator CheckAmounts (){
		while (true) {
			SetupPanel ();
			// One row is refreshed per fixed step, so a pass over N rows takes N steps.
			for (int i = 0; i < gotResources.Count; i++) {
				resHolder.GetChild (i).GetChild (1).GetComponent<Text> ().text = Gameinfo.info.resAmount [gotResources [i]].ToString ();
				yield return new WaitForFixedUpdate ();
			}
			SetAttentionMarks ();
			yield return new WaitForFixedUpdate ();
		}
	}

	public void AdjustSliderToRect(){
		slider.value = scrollRect.verticalNormalizedPosition;
	}

	void SetAttentionMarks(){
		// Acts only when the count of new unlocks differs from the marks last set. Marks are found
		// by position in resUnlockOrder, which relies on SetupPanel having added those rows first.
		if (activeAttentionMarks != Gameinfo.info.newResUnlocked.Count) {
			activeAttentionMarks = 0;
			for (int i = 0; i < Gameinfo.info.newResUnlocked.Count; i++) {
				resHolder.GetChild (Gameinfo.info.resUnlockOrder.IndexOf (Gameinfo.info.newResUnlocked [i])).GetChild (0).GetChild (1).gameObject.SetActive (true);
				activeAttentionMarks++;
			}

			//Clear resources
			for (int i = Gameinfo.info.newResUnlocked.Count - 1; i >= 0; i--) {
				Gameinfo.info.newResUnlocked.RemoveAt (i);
			}

			UIManager.info.CheckNewResUnlocked ();
		}
	}

	void OnEnable () {
		SetupPanel ();
		StartCoroutine (CheckAmounts ());
		// Hides every mark before SetAttentionMarks shows the ones for current new unlocks.
		for (int i = 0; i < resHolder.childCount; i++) {
			resHolder.GetChild (i).GetChild (0).GetChild (1).gameObject.SetActive (false);
		}
		SetAttentionMarks ();

		// Tutorial 2 is shown on each enable until it is recorded as seen.
		if (!GameManagerMy.info.tutorialsSeen.Contains (2))
			TutorialManager.info.ShowTutorial (2);
	}

	/// <summary>
	/// After one fixed step, puts slider and scroll view at the top (1).
	/// </summary>
	IEnumerator ScrollSetup () {
		yield return new WaitForFixedUpdate();
		slider.value = 1f;
		scrollRect.verticalNormalizedPosition = 1f;
	}
}
