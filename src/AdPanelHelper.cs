/*
 * Asks the ad controller for a reward ad: kind 0 from GetCrystals and kind 1 from StartSpecial,
 * each passing the button's type along.
 */
using UnityEngine;

public class AdPanelHelper : MonoBehaviour {

    public void GetCrystals(int type)
    {
        AdmobController.info.AskToShowRewardAd(0, type);
    }

    public void StartSpecial(int type)
    {
        AdmobController.info.AskToShowRewardAd(1, type);
    }
}
