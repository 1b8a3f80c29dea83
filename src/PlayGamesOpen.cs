/*
 * Button hooks that open the leaderboard or achievement screen through the PlayGames instance,
 * starting sign-in instead when not signed in.
 */
using UnityEngine;

public class PlayGamesOpen : MonoBehaviour {
	
	public void ShowLeaderboards () {
		if (!PlayGames.info.IsAuthenticated ()) {
			PlayGames.info.AuthenticatePlayer ();
			return;
		}

		Social.ShowLeaderboardUI ();
	}

	public void ShowAchievements () {
		if (!PlayGames.info.IsAuthenticated ()) {
                PlayGames.info.AuthenticatePlayer ();
			return;
		}
		Social.ShowAchievementsUI ();
	}
}
