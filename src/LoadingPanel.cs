/*
 * Shows a loading panel and loads a scene asynchronously with activation held back, copying the
 * load progress to the slider each frame. A coroutine polls until progress reaches 0.9, the value
 * at which Unity pauses while activation is held back. It then allows activation and asks
 * AudioControllerMy for music. info points at the most recently awoken instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingPanel : MonoBehaviour {

    public static LoadingPanel info;

    public GameObject loadingPanel;
    public Text loadingTXT;
    public Slider slider;
    private AsyncOperation aSync;
    public bool loading;
    private int sceneToLoad;

    void Awake()
    {
        info = this;
    }
	
	// Update is called once per frame
	void Update () {
		
        if (loading)
        {
            // Progress stalls at 0.9 while activation is held back, and loading turns false at
            // that point, so the slider stops just short of full.
            slider.value = aSync.progress;
        }
	}

    IEnumerator Load(int scene)
    {
        while (true)
        {
            if (aSync.progress >= 0.9f)
            {
                EndLoading();
                
                Debug.Log("Loading Done... Switching Scene");
                yield break;
            }

            yield return null;
        }
    }

    private void EndLoading()
    {
        loadingTXT.text = "Almost done";
        aSync.allowSceneActivation = true;
        loading = false;

        AudioControllerMy.info.ChooseMusic(1f);

        Debug.Log("Arrived To New Scene");
    }

    public void LoadScene(int scene)
    {
        if (AdmobController.info)
            AdmobController.info.HideBanner();

        loadingPanel.SetActive(true);
        aSync = SceneManager.LoadSceneAsync(scene);
        // Holding activation back keeps the panel up until Load sees progress reach 0.9.
        aSync.allowSceneActivation = false;
        loadingTXT.text = "Loading";
        loading = true;
        // Low priority spends less of each frame on background loading, which keeps the panel
        // responsive.
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        sceneToLoad = scene;

        StartCoroutine(Load(scene));
    }

    public void OpenURL(string url)
    {
        Application.OpenURL(url);
    }

    public void CloseGame()
    {
        Application.Quit();
    }
}
