/*
 * Plays the splash movie full screen only while GameManagerMy.info.showedSplashScreen is false,
 * setting the flag first so later runs skip the movie. A black screen covers the scene until the
 * movie ends or input cancels it, and then PlayGames sign-in starts. When the flag is already set,
 * Start just hides the black screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScr : MonoBehaviour {

    private bool showedSplash;
    public GameObject blackScreen;

    void Awake()
    {
        blackScreen.SetActive(true);
    }

    // Use this for initialization
    void Start ()
    {
        if (!GameManagerMy.info.showedSplashScreen)
        {
            GameManagerMy.info.showedSplashScreen = true;

            blackScreen.SetActive(true);
            StartCoroutine(PlayMovie());
        }
        else
        {
            blackScreen.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update () {
		
	}

    public IEnumerator PlayMovie()
    {
        yield return Handheld.PlayFullScreenMovie("Splash.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);

        blackScreen.SetActive(false);
        PlayGames.info.AuthenticatePlayer();
    }
}
