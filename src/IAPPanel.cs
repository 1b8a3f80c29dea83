/*
 * Fills an in-game shop panel and its helper buttons from values held by GameManagerMy and
 * ScoreManagerMy. SetupPanel runs whenever the panel is enabled, and IAP calls it after each
 * grant. It hides offers already owned and refreshes the crystal and helper count labels. A slider
 * mirrors the scroll position, and StartSpecial spends a stored helper charge or falls back to a
 * reward-ad request.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPPanel : MonoBehaviour {
    public IAP iap;
    public Text[] crystalAmounts;
    public Slider slider;
    public ScrollRect scrollRect;
    public Transform itemHolder;
    public GameObject noAdsObj;
    public GameObject extraToolObj;
    public Text[] specialHelpers;

    void Start()
    {
        // Registered once in Start, so the slider follows the scroll view for the panel's whole
        // lifetime.
        scrollRect.onValueChanged.AddListener(ScrollValueChanged);
    }

    void ScrollValueChanged(Vector2 pos)
    {
        // verticalNormalizedPosition is 1 at the top and 0 at the bottom, so the slider runs from
        // 1 to 0 as the list scrolls down.
        slider.value = scrollRect.verticalNormalizedPosition;
    }

    public void SetupPanel()
    {
        // Offers are only ever hidden here, never shown again.
        if (GameManagerMy.info.noAds)
        {
            noAdsObj.SetActive(false);
        }

        if (ScoreManagerMy.info.boughtStuff[0] > 0)
        {
            extraToolObj.SetActive(false);
        }

        SetCrystalAmounts();

        // Label 0 shows specialResources[2] and label 1 shows specialResources[3]. A count of zero
        // or less shows an empty label instead of "0".
        if (specialHelpers != null && specialHelpers.Length > 1)
        {
            if (GameManagerMy.info.specialResources[2] > 0)
            {
                specialHelpers[0].text = GameManagerMy.info.specialResources[2].ToString();
            }
            else
            {
                specialHelpers[0].text = string.Empty;
            }

            if (GameManagerMy.info.specialResources[3] > 0)
            {
                specialHelpers[1].text = GameManagerMy.info.specialResources[3].ToString();
            }
            else
            {
                specialHelpers[1].text = string.Empty;
            }
        }
    }

    public void SetCrystalAmounts()
    {
        // Label i shows specialResources[i], so crystalAmounts must not be longer than
        // specialResources.
        for (int i = 0; i < crystalAmounts.Length; i++)
        {
            crystalAmounts[i].text = GameManagerMy.info.specialResources[i].ToString();
        }
    }

    /// <summary>
    /// Type 1 spends a specialResources[2] charge to start the UFM; type 0 spends a
    /// specialResources[3] charge for a 60-second double tap. With no charge, either type asks for
    /// reward ad (1, type). Type 1 does nothing while the UFM is already active.
    /// </summary>
    public void StartSpecial(int type)
    {
        if (type == 1 && Gameinfo.info.ufmActive)
        {
            return;
        }
        if (type == 1 && GameManagerMy.info.specialResources[2] > 0)
        {
            GameManagerMy.info.specialResources[2] -= 1;

            UIManager.info.ActivateTheUFM();
        }
        else if (type == 1)
        {
            AdmobController.info.AskToShowRewardAd(1, type);
        }
        else if (type == 0 && GameManagerMy.info.specialResources[3] > 0)
        {
            GameManagerMy.info.specialResources[3] -= 1;

            UIManager.info.ConfigureDoubleTap(60);
        }
        else if (type == 0)
        {
            AdmobController.info.AskToShowRewardAd(1, type);
        }

        // Labels are refreshed after spending, using the same rule as SetupPanel.
        if (GameManagerMy.info.specialResources[2] > 0)
        {
            specialHelpers[0].text = GameManagerMy.info.specialResources[2].ToString();
        }
        else
        {
            specialHelpers[0].text = string.Empty;
        }

        if (GameManagerMy.info.specialResources[3] > 0)
        {
            specialHelpers[1].text = GameManagerMy.info.specialResources[3].ToString();
        }
        else
        {
            specialHelpers[1].text = string.Empty;
        }
    }

    void OnEnable()
    {
        SetupPanel();
    }
}
