/*
 * Persistent wrapper around Google Play Games through Unity's Social API. It handles sign-in,
 * opens the leaderboard and achievement screens, unlocks and increments achievements and posts the
 * score. When amazon is set, most methods return without acting and IsAuthenticated reports false.
 * Leaderboard and achievement ids come from lists indexed by number.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class PlayGames : MonoBehaviour {
	public static PlayGames info;
	public bool amazon;
	public bool playerAuthenticated;
	public string playerName;
	public System.Collections.Generic.List<string> leaderboards;
	public System.Collections.Generic.List<string> achievements;

	void Awake () {
		// The first instance survives scene loads and later copies destroy themselves.
		if (info == null) {
			DontDestroyOnLoad (gameObject);
			info = this;
		} else if (info != this) {
			Destroy (gameObject);
		}
	}

	void OnEnable () {	
		if (amazon)
			return;
		
		// Automatic sign-in happens once, after the splash screen, guarded by the googleplayLogin
		// flag.
		if (GameManagerMy.info.showedSplashScreen && !GameManagerMy.info.googleplayLogin) {
			GameManagerMy.info.googleplayLogin = true;
			if (!IsAuthenticated ()) {
				AuthenticatePlayer ();
			}
		}
	}
	public void AuthenticatePlayer () {
		
		if (amazon)
			return;
		
		PlayGamesPlatform.DebugLogEnabled = true;
        Debug.Log("Login Process ...");
		// Activate makes Play Games the active Social platform, so Social.localUser calls reach
		// it.
		PlayGamesPlatform.Activate ();
		Social.localUser.Authenticate ((bool success) => {
			ProcessAuthentication  (success);
		});
		
		GameManagerMy.info.googleplayLogin = true;
	}

	void ProcessAuthentication(bool success){
		
		if (success) {
			playerAuthenticated = true;
			playerName = Social.Active.localUser.userName;
			print ("successfully authenticated");
			// A successful sign-in unlocks achievement 0.
			AchievementDone(0);
			
		} else {
			playerAuthenticated = false;
			print ("fail to authenticate");
		}
	}

	public bool IsAuthenticated () {
		
		if (amazon)
			return false;
		
		if (PlayGamesPlatform.Instance.IsAuthenticated ())
			return true;
		else
			return false;
	}

	public void ShowLeaderboards () {
		
		if (amazon)
			return;
		
		// When not signed in, only sign-in starts; the screen opens on a later call.
		if (!IsAuthenticated ()) {
			AuthenticatePlayer ();
			return;
		}

		LeaderboardUpdate ();
		Social.ShowLeaderboardUI ();
	}

	public void ShowAchievements () {

		if (amazon)
			return;
		
		if (!IsAuthenticated ()) {
			AuthenticatePlayer ();
			return;
		}

		Social.ShowAchievementsUI ();
	}

	public void AchievementDone(int num){
		
		if (amazon)
			return;
		
		// Each achievement is sent at most once, tracked in achievementsDone, which is updated
		// before the request; the callback ignores the result.
		if (GameManagerMy.info.achievementsDone.Contains (num) || !IsAuthenticated()) {
			return;
		}
		GameManagerMy.info.achievementsDone.Add (num);
		PlayGamesPlatform.Instance.UnlockAchievement(achievements[num], (bool success) => {});
	}

	public void AchievementIncrement(int num){
		if (!IsAuthenticated()) {
			return;
		}
		PlayGamesPlatform.Instance.IncrementAchievement (achievements[num], 1, (bool success) => {	});	
	}

	public void LeaderboardUpdate () {

		if (amazon)
			return;
		
		if (!IsAuthenticated ()) {
			return;
		}
		// Posts scores[0] to leaderboards[0].
		PlayGamesPlatform.Instance.ReportScore (GameManagerMy.info.scores [0], leaderboards[0], (bool success) => { Debug.Log("PostedScore0"); });
	}
}
