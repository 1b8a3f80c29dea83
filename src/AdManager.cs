/*
 * Shows Unity Ads videos and grants a reward chosen by a two-number code when one ends.
 * ShowAd(type, type2) stores the code in rewardAdType, tries the rewarded placement and then the
 * plain video one, and AdCallbackhandler passes the outcome to GiveReward, which maps the code to
 * GiveCrystals, ConfigureDoubleTap or ActivateTheUFM.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{

    public static AdManager info;
    public Button showAdButton;
    public string zone = "rewardedVideo";
    public string altzone = "video";
    [SerializeField] private string gameID = "YOUR_UNITY_ADS_GAME_ID";
    private int[] rewardAdType = new int[2];



    private void Awake()
    {
        // Exposed through the static info so other components, AdmobController among them, can
        // call it.
        info = this;

        // The second argument starts the service in test mode.
        Advertisement.Initialize(gameID, true);
    }


    public void ShowAd()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackhandler;

        if (Advertisement.IsReady(zone))
        {
            Advertisement.Show(zone, options);
        }
        else if(Advertisement.IsReady(altzone))
        {
            Advertisement.Show(altzone, options);
        }
        else
        {
            // With neither placement ready the player only gets a message.
            Infopanel.info.ShowInfo("Sorry, no ads to show at the moment", 1f, 2);
        }
    }

    private void AdCallbackhandler(ShowResult result)
    {
        switch (result)
        {
            // Finished and Skipped both lead to GiveReward; Failed only logs.
            case ShowResult.Finished:
                GiveReward();
                break;

            case ShowResult.Skipped:
                GiveReward();
                Debug.Log("Ad Skipped");
                break;

            case ShowResult.Failed:
                Debug.Log("Ad Failed!!!");
                break;
        }
    }

    public void ShowAd(int type, int type2)
    {
        // The code is stored before showing so the callback can read it after the ad ends; the
        // parameterless ShowAd reuses whatever code was stored last.
        rewardAdType[0] = type;
        rewardAdType[1] = type2;
        ShowAd();
    }

    private void GiveReward()
    {
        // Pairs 0,0 and 0,1 call GiveCrystals with 0 or 1; 1,0 and 1,1 apply double tap or the UFM
        // and count it in boughtStuff[5] or [4]. Any other pair grants nothing.
        if (rewardAdType[0] == 0 && rewardAdType[1] == 0)
        {
            UIManager.info.GiveCrystals(0, 1);
        }
        else if (rewardAdType[0] == 0 && rewardAdType[1] == 1)
        {
            UIManager.info.GiveCrystals(1, 1);
        }
        else if (rewardAdType[0] == 1 && rewardAdType[1] == 0)
        {
            UIManager.info.ConfigureDoubleTap(UIManager.info.doubleTapLength);
            ScoreManagerMy.info.boughtStuff[5]++;
        }
        else if (rewardAdType[0] == 1 && rewardAdType[1] == 1)
        {
            UIManager.info.ActivateTheUFM();
            ScoreManagerMy.info.boughtStuff[4]++;
        }
    }

    IEnumerator WaitForAd()
    {
        float currentTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        yield return null;

        while (Advertisement.isShowing)
            yield return null;

        Time.timeScale = currentTimeScale;
    }



}
