/*
 * Loads and shows AdMob banner, interstitial and rewarded-video ads, and grants the in-game reward
 * chosen by a two-number code. Start wires two sets of rewarded-video handlers, requests both
 * reward units, and loads banner and interstitial only when GameManagerMy.info.noAds is false.
 * ShowRewardAd stores the code, tries the first rewarded unit, then the second, and finally falls
 * back to AdManager with the same code. The rewarded handlers call GiveReward, which a one-second
 * window counted down in Update keeps from granting twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.UI;

public class AdmobController : MonoBehaviour
{
    public static AdmobController info;

    [SerializeField] private string appID = "YOUR_ADMOB_APP_ID";
    [SerializeField] private string interstitialAD1 = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    [SerializeField] private string bannerAD1 = "YOUR_BANNER_AD_UNIT_ID";
    [SerializeField] private string rewardAD1 = "YOUR_REWARD_AD_UNIT_ID_1";
    [SerializeField] private string rewardAD2 = "YOUR_REWARD_AD_UNIT_ID_2";

    private RewardBasedVideoAd rewardVideo;
    private RewardBasedVideoAd rewardVideo2;
    private InterstitialAd interstitial;
    public BannerView bannerAd;
    public bool showBanner;

    private Vector2 screenSize;
    private int[] rewardAdType = new int[2];
    /// <summary>
    /// Seconds left before GiveReward will grant again; Update counts it down by frame time and
    /// stops at or below zero.
    /// </summary>
    private float waitForNext;


    private void Awake()
    {
        info = this;

        screenSize = new Vector2(Screen.width, Screen.height);
    }

    void Start()
    {
        // Get singleton reward based video ad reference.
        rewardVideo = RewardBasedVideoAd.Instance;
        rewardVideo.OnAdClosed += HandleOnAdClosed;
        rewardVideo.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        rewardVideo.OnAdLeavingApplication += HandleOnAdLeavingApplication;
        rewardVideo.OnAdLoaded += HandleOnAdLoaded;
        rewardVideo.OnAdOpening += HandleOnAdOpening;
        rewardVideo.OnAdRewarded += HandleOnAdRewarded1;
        rewardVideo.OnAdStarted += HandleOnAdStarted;

        // Get singleton reward based video ad reference.
        rewardVideo2 = RewardBasedVideoAd.Instance;
        // Both fields read the same RewardBasedVideoAd.Instance singleton, so both handler sets
        // are attached to one object and each of its events reaches both.
        rewardVideo2.OnAdClosed += HandleOnAdClosed2;
        rewardVideo2.OnAdFailedToLoad += HandleOnAdFailedToLoad2;
        rewardVideo2.OnAdLeavingApplication += HandleOnAdLeavingApplication2;
        rewardVideo2.OnAdLoaded += HandleOnAdLoaded2;
        rewardVideo2.OnAdOpening += HandleOnAdOpening2;
        rewardVideo2.OnAdRewarded += HandleOnAdRewarded2;
        rewardVideo2.OnAdStarted += HandleOnAdStarted2;

        LoadRewardAd();
        LoadRewardAd2();

        // With noAds set, Start creates no banner or interstitial, so bannerAd stays null and the
        // banner methods' null checks skip their calls.
        if ( !GameManagerMy.info.noAds )
        {
            LoadBannerAd();
            LoadInterAd();
        }

    }


    private void Update()
    {
        if(waitForNext > 0)
        {
            waitForNext -= Time.deltaTime;
        }
    }


    public void ShowInterstitialAd()
    {
        // Players with noAds get no interstitial, loaded or not.
        if (GameManagerMy.info.noAds)
            return;

        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            LoadInterAd();
            // When no interstitial is ready, a new one is requested and the coroutine shows it as
            // soon as it loads, checking every 0.1 s; it replaces one that is still waiting.
            StopCoroutine("ShowInterAd");
            StartCoroutine("ShowInterAd");
        }

    }


    void LoadInterAd()
    {
        // The previous interstitial is destroyed before a new one is created, so only one is held.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(interstitialAD1);
        // Requests mark the simulator and one listed device as test devices.
        AdRequest request = new AdRequest.Builder()
        .AddTestDevice("SIMULATOR")
        .AddTestDevice("YOUR_TEST_DEVICE_ID")
        .Build();
        // Load the interstitial with the request.
        interstitial.LoadAd(request);
    }



    public void LoadBannerAd()
    {
        // A SmartBanner anchored at the bottom, shown right after its load is requested.
        bannerAd = new BannerView(bannerAD1, AdSize.SmartBanner, AdPosition.Bottom);
        AdRequest request = new AdRequest.Builder()
        .AddTestDevice("SIMULATOR")
        .AddTestDevice("YOUR_TEST_DEVICE_ID")
        .Build();
        bannerAd.LoadAd(request);
        bannerAd.Show();

    }

    private IEnumerator ShowInterAd()
    {
        // Loops until IsLoaded is true with no time limit, so it runs until a load succeeds or
        // StopCoroutine is called.
        while (!interstitial.IsLoaded())
        {
            yield return new WaitForSeconds(0.1f);
        }

        interstitial.Show();
    }

    public void ShowBanner()
    {
        if(bannerAd != null)
        {
            bannerAd.Show();
        }
    }

    public void HideBanner()
    {
        if(bannerAd != null)
        {
            bannerAd.Hide();
        }
    }

    public void CloseBannerAd()
    {
        if(bannerAd != null)
        {
            bannerAd.Destroy();
        }
    }

    public void LoadRewardAd()
    {
        rewardVideo.LoadAd(new AdRequest.Builder()
                .AddTestDevice("SIMULATOR")
                .AddTestDevice("YOUR_TEST_DEVICE_ID")
                .Build(), rewardAD1);
    }

    public void LoadRewardAd2()
    {
        rewardVideo2.LoadAd(new AdRequest.Builder()
                .AddTestDevice("SIMULATOR")
                .AddTestDevice("YOUR_TEST_DEVICE_ID")
                .Build(), rewardAD2);
    }

    public void AskToShowRewardAd(int type, int type2)
    {
        // Maps each reward code to a CraftItPanel mode-3 page, page = 2 × type + type2 for values
        // 0 and 1, e.g. 1,0 opens page 2; any other pair does nothing.
        if (type == 0 && type2 == 0)
        {
            CraftItPanel.info.SetupPanel(3, 0);
        }
        else if (type == 0 && type2 == 1)
        {
            CraftItPanel.info.SetupPanel(3, 1);
        }
        else if (type == 1 && type2 == 0)
        {
            CraftItPanel.info.SetupPanel(3, 2);
        }
        else if (type == 1 && type2 == 1)
        {
            CraftItPanel.info.SetupPanel(3, 3);
        }
    }

    public void ShowRewardAd(int type, int type2)
    {
        // Stored first so GiveReward, called later from a reward handler or by AdManager through
        // its own copy, acts on the choice made here.
        rewardAdType[0] = type;
        rewardAdType[1] = type2;


        // Code 1,1 is refused while the UFM is already on, before any ad is shown.
        if (type == 1 && type2 == 1 && Gameinfo.info.ufmActive)
        {
            Infopanel.info.ShowInfo("UFM is already active", 1f, 3);
            return;
        }


        if (rewardVideo.IsLoaded())
        {
            rewardVideo.Show();
        }else
        {
            // When the first unit is not ready a new load starts and the second unit is tried; if
            // that is not ready either, it is reloaded and AdManager shows a Unity ad for the same
            // code.
            LoadRewardAd();

            if (rewardVideo2.IsLoaded())
            {
                rewardVideo2.Show();
            }
            else
            {
                LoadRewardAd2();

                AdManager.info.ShowAd(type, type2);
            }
        }


    }

    #region RewardedAd1 callback handlers

    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
        print("HandleLoaded event received.");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // A failed load retries at once, with no delay or limit.
        LoadRewardAd();
        print("HandleFailedToLoad event received with message: " + args.Message);
    }

    public void HandleOnAdOpening(object sender, System.EventArgs args)
    {
        print("HandleOpened event received");
    }

    public void HandleOnAdStarted(object sender, System.EventArgs args)
    {
        print("HandleOpened event received");
    }

    void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        print("HandleClosing event received");
    }

    void HandleOnAdRewarded1(object sender, Reward args)
    {
        print("HandleClosing event received");
        // The grant happens on the rewarded event, not on close.
        GiveReward();
    }

    public void HandleOnAdLeavingApplication(object sender, System.EventArgs args)
    {
        print("HandleLeftApplication event received");
    }
    #endregion


    #region RewardedAd2 callback handlers

    public void HandleOnAdLoaded2(object sender, System.EventArgs args)
    {
        print("HandleLoaded event received.");
    }

    public void HandleOnAdFailedToLoad2(object sender, AdFailedToLoadEventArgs args)
    {
        // Same immediate retry as the first unit, using the second unit id.
        LoadRewardAd2();
        print("HandleFailedToLoad event received with message: " + args.Message);
    }

    public void HandleOnAdOpening2(object sender, System.EventArgs args)
    {
        print("HandleOpened event received");
    }

    public void HandleOnAdStarted2(object sender, System.EventArgs args)
    {
        print("HandleOpened event received");
    }

    void HandleOnAdClosed2(object sender, System.EventArgs args)
    {
        print("HandleClosing event received");
    }



    void HandleOnAdRewarded2(object sender, Reward args)
    {
        print(string.Format("You just got {0} {1}!", args.Amount, args.Type));

        print("HandleClosing event received");

        // Grants through the same guarded GiveReward as the first unit's handler.
        GiveReward();

    }


    public void HandleOnAdLeavingApplication2(object sender, System.EventArgs args)
    {
        print("HandleLeftApplication event received");
    }

    #endregion

    private void GiveReward()
    {
        // Any call within one second of a grant does nothing; because both rewarded handlers sit
        // on one singleton, this lets one reward event grant only once.
        if(waitForNext > 0) { return;  }

        waitForNext = 1;

        // Uses the same mapping as AdManager's GiveReward, so a reward from either ad network has
        // the same effect.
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

}
