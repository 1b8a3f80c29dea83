/*
 * Deactivates the listed objects once at start when PlayGames.info.amazon is set, and leaves them
 * alone otherwise.
 */
using UnityEngine;

public class DisablePlayGamesStuff : MonoBehaviour {

    public GameObject[] stuffToDisable;

	// Use this for initialization
	void Start () {
		if (PlayGames.info.amazon)
        {
            for (int i = 0; i < stuffToDisable.Length; i++)
                stuffToDisable[i].SetActive(false);
        }
	}
}
