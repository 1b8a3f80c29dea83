/*
 * Drives the level-select list, where each child of levelHolder is the level with that index.
 * Child 2 of an entry is shown only when a save exists for it, and each image gets the total
 * score. A reset goes through a confirmation panel, then deletes the save and refreshes. Loading
 * records the level and maps it to a build scene via sceneNumbers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class LevelManager : MonoBehaviour {

	public static LevelManager info;
	public bool unlockAll;
	public Transform levelHolder;
	public ScrollRect scrollRect;
	public Slider slider;
	public List<int> sceneNumbers;

	void Awake () {
		info = this;
	}

	void Start () {
		scrollRect.onValueChanged.AddListener (ScrollValueChanged);

		SetupPanel ();
	}

	/// <summary>
	/// Keeps the slider in step with the scroll position.
	/// </summary>
	void ScrollValueChanged(Vector2 pos){
		slider.value = scrollRect.verticalNormalizedPosition;
	}

	public void SetupPanel(){
		int totalScore = ScoreManagerMy.info.GetTotalScore ();
		for (int i = 0; i < levelHolder.childCount; i++) {
			if (GameManagerMy.info.CheckIfSaveGame (i)) {
				levelHolder.GetChild (i).GetChild (2).gameObject.SetActive (true);
			} else {
				levelHolder.GetChild (i).GetChild (2).gameObject.SetActive (false);
			}
			levelHolder.GetChild (i).GetComponent<LevelImgStartMenu> ().SetImage (totalScore);
		}
	}

	public void InitializeLevelReset(int num){
		AreYouSureStartMenu.info.SetupPanel (0, num);
	}

	public void ResetLevel(int num){
		GameManagerMy.info.DeleteSaveFile (num);
		SetupPanel ();
	}

	public void LoadLevel (int num){
		GameManagerMy.info.currentLevel = num;
		LoadingPanel.info.LoadScene (sceneNumbers[num]);
	}

}
