/*
 * Drives a 31-day December prize panel. Each button under butholder gets its prize image and day
 * number, and the only clickable button is the one for today in December, if it is unclaimed.
 * Claims are kept in TimeHandler.info.localAchievements[1] as one int per day, set to 1 when
 * GetPrize pays out. Prize codes in prizes decide which GameManagerMy.info.specialResources slots
 * grow, and the panel is rebuilt each time it is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChristmasPrizes : MonoBehaviour {

    public List<int> prizes;
    public Transform butholder;
    public Sprite[] prizeImgs;

    public void CheckPanel()
    {
        // A null or empty claim list is replaced with 31 zeros, one per day, so indexes 0 to 30
        // can be read below.
        if (TimeHandler.info.localAchievements[1] == null || TimeHandler.info.localAchievements[1].Count < 1)
        {
            TimeHandler.info.localAchievements[1] = new List<int>();
            for (int i = 0; i < 31; i++)
                TimeHandler.info.localAchievements[1].Add(0);
        }

        for (int i = 0; i < butholder.childCount; i++)
        {
            // Child 0 of a button shows the image picked by the day's prize code, child 2 holds
            // the day label (index plus one), and child 1 is an overlay that is hidden when the
            // day is open or already claimed.
            butholder.GetChild(i).GetChild(0).GetComponent<Image>().sprite = prizeImgs[prizes[i]];
            butholder.GetChild(i).GetChild(2).GetComponent<Text>().text = (i + 1).ToString();

            // Three states: today's unclaimed day in December is open; a claimed day in December
            // is disabled with no overlay; every other case, including all days outside December,
            // is disabled with the overlay shown. For example, on 5 December the button at i = 4
            // is open if its entry is still 0.
            if (TimeHandler.info.month == 12 && TimeHandler.info.day == i + 1 && TimeHandler.info.localAchievements[1][i] == 0)
            {
                butholder.GetChild(i).GetChild(1).gameObject.SetActive(false);
                butholder.GetChild(i).GetComponent<Button>().interactable = true;
            }
            else if (TimeHandler.info.month == 12 && TimeHandler.info.localAchievements[1][i] >= 1)
            {
                butholder.GetChild(i).GetComponent<Button>().interactable = false;
                butholder.GetChild(i).GetChild(1).gameObject.SetActive(false);
            }
            else
            {
                butholder.GetChild(i).GetComponent<Button>().interactable = false;
                butholder.GetChild(i).GetChild(1).gameObject.SetActive(true);
            }
        }
    }

    public void GetPrize(int num)
    {
        // num uses the same zero-based index as the buttons in CheckPanel, and a day already
        // marked 1 or more never pays twice.
        if (TimeHandler.info.localAchievements[1][num] >= 1)
            return;

        TimeHandler.info.localAchievements[1][num] = 1;

        // Codes 0 and 1 give one crystal of that type, 2 and 3 give a special, and 4 and 5 give
        // three crystals of type 0 or 1; any other code only marks the day claimed.
        if (prizes[num] == 0)
            GiveCrystal(0);
        else if (prizes[num] == 1)
            GiveCrystal(1);
        else if (prizes[num] == 2)
            GiveSpecial(0);
        else if (prizes[num] == 3)
            GiveSpecial(1);
        else if (prizes[num] == 4)
        {
            GiveCrystal(0);
            GiveCrystal(0);
            GiveCrystal(0);
        }
        else if (prizes[num] == 5)
        {
            GiveCrystal(1);
            GiveCrystal(1);
            GiveCrystal(1);
        }

        butholder.GetChild(num).GetComponent<Button>().interactable = false;
        butholder.GetChild(num).GetChild(1).gameObject.SetActive(false);
        AudioControllerMy.info.PlayEffect(1);
    }

    private void GiveCrystal(int type)
    {
        // The crystal type is used directly as the slot index, so types 0 and 1 fill slots 0 and
        // 1.
        GameManagerMy.info.specialResources[type]++;
    }

    private void GiveSpecial(int type)
    {
        // Special 0 adds one to slot 2, while special 1 adds 60 to slot 3.
        if (type == 0)
            GameManagerMy.info.specialResources[2]++;
        else
            GameManagerMy.info.specialResources[3] += 60;
    }

    private void OnEnable()
    {
        CheckPanel();
    }
}
