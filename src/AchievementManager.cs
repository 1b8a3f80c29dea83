/*
 * Builds and runs the achievement panel. In Awake, CreateCosts sets each goal's threshold and
 * grant count from its prize type in prizes. In Start, CheckPanel pads the saved claim list in
 * TimeHandler.info.localAchievements[0] and creates one button row per goal. Each row shows
 * progress and is disabled if the goal is not yet reached or already claimed. Clicking a row calls
 * GetPrize, which marks the goal claimed, grants the reward through GivePrize and greys the row.
 * Every threshold array is indexed by goal, so each must be at least as long as prizes.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

public class AchievementManager : MonoBehaviour {

	public GameObject objPrefab;
	public Transform achievementHolder;

	public Sprite[] prizeImgs;

	[Header("Achievements")]

	//0 crystal1
	//1 crystal2
	//2 helper
	//3 doubleTap
	//4 daysInrow
	//5 daysInrow
	//6 No ads
	public int[] prizes;
	/// <summary>
	/// How many times a goal's reward is granted. CreateCosts overwrites it for prize types 0 to 3,
	/// and GivePrize counts it down to 1 while granting.
	/// </summary>
	public int[] multiplier;
	/// <summary>
	/// A row tracks the first of these arrays that holds a value above zero at its index, tested in
	/// the order days, taps, helpers, double taps, unlocked levels, completed levels.
	/// </summary>
	public int[] playDaysInRowToUnlock;
	public int[] tapsToUnlock;
	public int[] UFMsToUnlock;
	public int[] doubleTapsToUnlock;
	public int[] UnlockLevelsToUnlock;
	public int[] completeLevelsToUnlock;

	/// <summary>
	/// Count of rows already created, so CheckPanel builds rows only for goals not yet shown.
	/// </summary>
	int objInstantiated;

	public static AchievementManager info;

	public Slider slider;
	public ScrollRect scrollRect;

	void Awake () {
		// CreateCosts runs here so thresholds are set before Start builds the rows.
		info = this;
		CreateCosts();
	}

	void Start () {
		scrollRect.onValueChanged.AddListener(ScrollValueChanged);
		CheckPanel();
	}

	void ScrollValueChanged(Vector2 pos) {
		slider.value = scrollRect.verticalNormalizedPosition;
	}

	void CreateCosts() {
		// One running cost factor per prize type, each starting at 1. Types 4 and 5 share slot 4.
		int[] costMultipliers = new int[7];
		for(int i=0; i<costMultipliers.Length; i++) {
			costMultipliers[i] = 1;
		}

		for(int i=0; i<prizes.Length; i++) {
			if(prizes[i]==0) {//taps
				// Each further type 0 goal costs 8 times the last: 200, 1600, 12800 taps. i/10 is
				// integer division, so goals at index 0 to 9 get 0, 10 to 19 get 1, and 20 to 29
				// get 2.
				tapsToUnlock[i] = Mathf.FloorToInt(200 * costMultipliers[0]);
				multiplier[i] = Mathf.FloorToInt(i/10);
				costMultipliers[0] *= 8;
			}
			else if(prizes[i]==1) {//taps
				tapsToUnlock[i] = Mathf.FloorToInt(250 * costMultipliers[1]);
				multiplier[i] = Mathf.FloorToInt(i/10);
				costMultipliers[1] *= 8;
			}
			else if(prizes[i]==2) {//helper
				// Helper and double tap goals double each time: 5, 10, 20.
				UFMsToUnlock[i] = Mathf.FloorToInt(5 * costMultipliers[2]);
				multiplier[i] = Mathf.FloorToInt(i/10);
				costMultipliers[2] *= 2;
			}
			else if(prizes[i]==3) {//doubleTap
				doubleTapsToUnlock[i] = Mathf.FloorToInt(5 * costMultipliers[3]);
				multiplier[i] = Mathf.FloorToInt(i/10);
				costMultipliers[3] *= 2;
			}
			else if(prizes[i]==4) {//days in a row
				// Both streak types draw from slot 4, so a type 4 goal followed by a type 5 goal
				// asks for 4 and then 5 days.
				playDaysInRowToUnlock[i] = Mathf.FloorToInt(3+costMultipliers[4]);
				costMultipliers[4] += 1;
			}
			else if(prizes[i]==5) {//days in a row
				playDaysInRowToUnlock[i] = Mathf.FloorToInt(3+costMultipliers[4]);
				costMultipliers[4] += 1;
			}
			else if(prizes[i]==6) {//no ads
				// Types 4 to 6 keep whatever multiplier the array already held.
				UFMsToUnlock[i] = 50;
			}
		}
	}

	void CheckPanel() {
		if(TimeHandler.info.localAchievements[0] == null) {
			TimeHandler.info.localAchievements[0] = new List<int> ();
		}

		// Pads with 0, meaning unclaimed, so every goal index can be read.
		if(TimeHandler.info.localAchievements[0].Count < prizes.Length) {
			for(int i=TimeHandler.info.localAchievements[0].Count; i<prizes.Length; i++) {
				TimeHandler.info.localAchievements[0].Add(0);
			}
		}

		for(int i=objInstantiated; i<prizes.Length; i++) {
			GameObject obj = Instantiate(objPrefab, Vector3.zero, Quaternion.identity);
			obj.transform.SetParent (achievementHolder, false);
			obj.transform.localScale = Vector3.one;

			obj.transform.GetChild(0).GetComponent<Image>().sprite = prizeImgs[prizes[i]];

			// A per-iteration copy is needed because the lambda would otherwise capture the single
			// shared i, and every button would call GetPrize with prizes.Length.
			int i2 = i;
			obj.GetComponent<Button>().onClick.AddListener(delegate { UIManager.info.PlaySoundEffect(0); });
			obj.GetComponent<Button>().onClick.AddListener(delegate { GetPrize(i2); });

			// The badge shows only when a reward is granted 2 or more times.
			if(multiplier[i]>1) {
				obj.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "*"+multiplier[i];
			}
			// A row whose progress is below its goal is disabled. A reached goal that is already
			// claimed is disabled and shows the done mark. A reached, unclaimed goal stays
			// clickable.
			if(playDaysInRowToUnlock[i]>0) {
				obj.transform.GetChild(1).GetComponent<Text>().text = "Played "+TimeHandler.info.daysInARow+"/"+playDaysInRowToUnlock[i]+" days in a row";
				if(TimeHandler.info.daysInARow<playDaysInRowToUnlock[i]) {
					obj.GetComponent<Button>().interactable = false;
				}
				else if(TimeHandler.info.localAchievements[0][i]>=1) {
					obj.GetComponent<Button>().interactable = false;
					obj.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
				}
			}
			else if(tapsToUnlock[i]>0) {
				int score = ScoreManagerMy.info.GetTotalScore();
				obj.transform.GetChild(1).GetComponent<Text>().text = score+"/"+tapsToUnlock[i]+" taps";
				if(score<tapsToUnlock[i]) {
					obj.GetComponent<Button>().interactable = false;
				}
				else if(TimeHandler.info.localAchievements[0][i]>=1) {
					obj.GetComponent<Button>().interactable = false;
					obj.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
				}
			}
			else if(UFMsToUnlock[i]>0) {
				obj.transform.GetChild(1).GetComponent<Text>().text = ScoreManagerMy.info.boughtStuff[4]+"/"+UFMsToUnlock[i]+" helpers woken";
				if(ScoreManagerMy.info.boughtStuff[4]<UFMsToUnlock[i]) {
					obj.GetComponent<Button>().interactable = false;
				}
				else if(TimeHandler.info.localAchievements[0][i]>=1) {
					obj.GetComponent<Button>().interactable = false;
					obj.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
				}
			}
			else if(doubleTapsToUnlock[i]>0) {
				obj.transform.GetChild(1).GetComponent<Text>().text = ScoreManagerMy.info.boughtStuff[5]+"/"+doubleTapsToUnlock[i]+" doubleTaps started";
				if(ScoreManagerMy.info.boughtStuff[5]<doubleTapsToUnlock[i]) {
					obj.GetComponent<Button>().interactable = false;
				}
				else if(TimeHandler.info.localAchievements[0][i]>=1) {
					obj.GetComponent<Button>().interactable = false;
					obj.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
				}
			}
			else if(UnlockLevelsToUnlock[i]>0) {
				int unlockedLevels = 0;
				// Counts the true entries.
				for(int j=0; j<GameManagerMy.info.levelsUnlocked.Count; j++) {
					if(GameManagerMy.info.levelsUnlocked[j]) {
						unlockedLevels += 1;
					}
				}
				obj.transform.GetChild(1).GetComponent<Text>().text = unlockedLevels+"/"+UnlockLevelsToUnlock[i]+" levels unlocked";
				if(unlockedLevels<UnlockLevelsToUnlock[i]) {
					obj.GetComponent<Button>().interactable = false;
				}
				else if(TimeHandler.info.localAchievements[0][i]>=1) {
					obj.GetComponent<Button>().interactable = false;
					obj.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
				}
			}
			else if(completeLevelsToUnlock[i]>0) {
				int completedLevels = 0;
				for(int j=0; j<GameManagerMy.info.levelsCompleted.Count; j++) {
					if(GameManagerMy.info.levelsCompleted[j]) {
						completedLevels += 1;
					}
				}
				obj.transform.GetChild(1).GetComponent<Text>().text = completedLevels+"/"+completeLevelsToUnlock[i]+" levels completed";
				if(completedLevels<completeLevelsToUnlock[i]) {
					obj.GetComponent<Button>().interactable = false;
				}
				else if(TimeHandler.info.localAchievements[0][i]>=1) {
					obj.GetComponent<Button>().interactable = false;
					obj.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
				}
			}
			objInstantiated ++;
		}
	}

	public void GetPrize(int num) {
		// A claim value of 1 or more means the goal was taken, so a second click grants nothing.
		if(TimeHandler.info.localAchievements[0][num] >= 1) {
			return;
		}

		// The goal is marked before granting. The row is then found by child index, which assumes
		// achievementHolder holds only these rows, in goal order.
		TimeHandler.info.localAchievements[0][num] = 1;
		GivePrize(num);
		achievementHolder.GetChild(num).GetComponent<Button>().interactable = false;
		achievementHolder.GetChild(num).GetChild(0).GetChild(1).gameObject.SetActive(true);
		// Rows already exist, so this only pads the claim list and builds rows for any goals added
		// since.
		CheckPanel();
	}

	void GivePrize(int num) {
		if(prizes[num]==0) {//taps
			GiveCrystal(0);
		}
		else if(prizes[num]==1) {//taps
			GiveCrystal(1);
		}
		else if(prizes[num]==2) {//helper
			GiveSpecial(0);
		}
		else if(prizes[num]==3) {//doubleTap
			GiveSpecial(1);
		}
		else if(prizes[num]==4) {//days in a row
			// Streak goals give three crystals per grant: type 0 for prize 4, type 1 for prize 5.
			GiveCrystal(0);
			GiveCrystal(0);
			GiveCrystal(0);
		}
		else if(prizes[num]==5) {//days in a row
			GiveCrystal(1);
			GiveCrystal(1);
			GiveCrystal(1);
		}
		else if(prizes[num]==6) {//no ads
			GiveNoAds();
		}
		// Recurses once per extra grant and lowers the stored multiplier. With multiplier 2, a
		// type 4 goal gives 6 crystals and leaves the multiplier at 1.
		if(multiplier[num]>1) {
			multiplier[num]--;
			GivePrize(num);
		}
	}

	void GiveCrystal(int type) {
		GameManagerMy.info.specialResources[type]++;
	}

	void GiveSpecial(int type) {
		//0=Helper, otherwise doubleTap
		if(type == 0) {
			// A helper reward adds 1 to slot 2; a double tap reward adds 60 to slot 3.
			GameManagerMy.info.specialResources[2]++;
		}
		else {
			GameManagerMy.info.specialResources[3] += 60;
		}
	}

	void GiveNoAds() {
		// After the flag is set, the banner is closed and the bottom UI is repositioned for the
		// missing banner.
		GameManagerMy.info.noAds = true;
		AdmobController.info.CloseBannerAd();
		UIManager.info.SetBottomUIComparedToBanner();
	}
}
