/*
 * Runs the prize panel that pays out resources for time spent away. Callers queue prize entries
 * with AddToPrize, which merges them by resource type into two parallel lists, then call
 * GivePrize, which caps the entries and starts one payout coroutine at a time. The coroutine opens
 * and animates the panel, then adds each amount to Gameinfo.info.resAmount in small steps while a
 * counter ticks up on screen. The lists are emptied once the payout ends. ClosePrizePanel reverses
 * the animation and hides the panel only after the animator reaches its closed idle state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class PrizeManager : MonoBehaviour
{
    public static PrizeManager info;
    public AudioSource prizeAudioSource;
    public AudioClip[] audioClips;
    /// <summary>
    /// The two inner lists are parallel: index i of the second holds the amount for the type at
    /// index i of the first, so every add or remove must touch both.
    /// </summary>
    public List<List<int>> prize; // [0] prize type [1] prize amount
    public GameObject prizePanel;
    public GameObject prizeItemPrefab;
    public Transform prizeItemHolder;

    /// <summary>
    /// Non-null while a payout is running; GivePrize checks it so a second call during a payout
    /// starts nothing new.
    /// </summary>
    private Coroutine GivingPrizeR;

    /// <summary>
    /// Both inner lists must exist before AddToPrize or GivePrize index into them, so they are
    /// created here rather than on first use.
    /// </summary>
    private void Awake()
    {
        info = this;
        prize = new List<List<int>>();
        prize.Add(new List<int>()); // set resource type
        prize.Add(new List<int>()); // set resource amount
    }

    public void GivePrize(string time)
    {
        if(prize[0].Count > 0)
        {
            // Trims from the end down to index 9, so at most nine entries remain; for example 12
            // entries lose indices 11, 10 and 9.
            for (int i=prize[0].Count-1;i>8;i--)
            {
                prize[0].RemoveAt(i);
                prize[1].RemoveAt(i);
            }

            if(GivingPrizeR == null)
                GivingPrizeR = StartCoroutine(GivingPrize(time));
            // Achievement 17 is reported only when it is not already listed in
            // GameManagerMy.info.achievementsDone.
            if (!GameManagerMy.info.achievementsDone.Contains(17))
            {
                PlayGames.info.AchievementDone(17);
            }
        }
        else
        {
            Debug.Log("Woops, no prize to give");
        }
    }

    /// <summary>
    /// Merges by type. If a type is already queued, its amount is added to the existing entry. For
    /// example, a queue of [2]/[10] merged with [2,4]/[5,3] becomes [2,4]/[15,3].
    /// </summary>
    public void AddToPrize(List<List<int>> prizes)
    {
        for(int i=0;i<prizes[0].Count;i++)
        {
            if(prize[0].Contains(prizes[0][i]))
            {
                prize[1][prize[0].IndexOf(prizes[0][i])] += prizes[1][i];
            }
            else
            {
                prize[0].Add(prizes[0][i]);
                prize[1].Add(prizes[1][i]);
            }
        }
    }

    IEnumerator GivingPrize(string timeAway)
    {
        Infopanel.info.CreateFlare(prizePanel.transform.GetChild(0).GetChild(0), 50, 10f);
        // Rows left from an earlier payout are cleared before new ones are built.
        for(int i=prizeItemHolder.childCount-1;i>=0;i--)
            DestroyImmediate(prizeItemHolder.GetChild(i).gameObject);

        UIManager.info.Rayblock(true);
        prizePanel.SetActive(true);
        prizePanel.transform.GetChild(1).GetComponent<Text>().text = "Prize for " + timeAway;
        // The close button stays disabled until every amount has been paid out, so the panel can't
        // be closed in the middle of a payout.
        prizePanel.transform.GetChild(1).GetChild(0).GetComponent<Button>().interactable = false;
        UIManager.info.ClosePanelsExept(10000);
        prizePanel.GetComponent<Animator>().SetBool("Opened", true);
        yield return new WaitForSeconds(1f);
        int step = 1;
        int showPrizeAmount = 0;
        // The step size sets how many ticks each entry takes. Up to 20, it pays 1 per tick. From
        // 21 to 99 it uses a fifth of the amount, so 50 pays 10 five times. From 100 up it uses a
        // twentieth, so 300 pays 15 twenty times.
        for (int i=0;i<prize[0].Count;i++)
        {
            if (prize[1][i] <= 20)
            {
                step = 1;
            }
            else if(prize[1][i] < 100)
            {
                step = prize[1][i] / 5;
            }
            else if(prize[1][i] >= 100)
            {
                step = prize[1][i] / 20;
            }

            showPrizeAmount = 0;
            GameObject g = Instantiate(prizeItemPrefab, prizeItemHolder, false);
            g.transform.localScale = Vector3.one;
            g.transform.GetChild(0).GetComponent<Image>().sprite = Gameinfo.info.resImgs[prize[0][i]];
            g.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = Gameinfo.info.resources[prize[0][i]];
            g.transform.GetChild(1).GetComponent<Text>().text = showPrizeAmount.ToString();
            // Each tick moves one step from the queued amount into resAmount. The last tick pays
            // the remainder, so the total paid equals the queued amount exactly.
            while(prize[1][i] > 0)
            {
                if (prize[1][i] > step)
                {
                    Gameinfo.info.resAmount[prize[0][i]] += step;
                    showPrizeAmount += step;
                    g.transform.GetChild(1).GetComponent<Text>().text = showPrizeAmount.ToString();
                    prize[1][i] -= step;
                }   
                else
                {
                    Gameinfo.info.resAmount[prize[0][i]] += prize[1][i];
                    showPrizeAmount += prize[1][i];
                    g.transform.GetChild(1).GetComponent<Text>().text = showPrizeAmount.ToString();
                    prize[1][i] = 0;
                }
                    
                PlayAudio(0);
                yield return new WaitForSeconds(0.01f);
            }

            yield return new WaitForFixedUpdate();
        }

        // Fresh lists replace the paid-out ones, so AddToPrize starts from an empty queue next
        // time.
        prize[0] = new List<int>();
        prize[1] = new List<int>();
        yield return new WaitForSeconds(0.2f);
        PlayAudio(1);
        yield return new WaitForSeconds(1f);
        prizePanel.transform.GetChild(1).GetChild(0).GetComponent<Button>().interactable = true;
        // Clearing the handle lets the next GivePrize call start a new payout.
        GivingPrizeR = null;
    }

    public void ClosePrizePanel()
    {
        UIManager.info.Rayblock(false);
        prizePanel.GetComponent<Animator>().SetBool("Opened", false);
        ClosingPrizePanel();
    }

    /// <summary>
    /// Polls every 0.1 seconds until the animator's base layer reaches the "IdleClosed" state. Only
    /// then is the panel deactivated, so the closing animation can play out first.
    /// </summary>
    void ClosingPrizePanel()
    {
        if (prizePanel.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("IdleClosed"))
        {
            prizePanel.SetActive(false);
        }
        else
        {
            Invoke("ClosingPrizePanel", 0.1f);
        }
    }


    void PlayAudio(int type)
    {
        prizeAudioSource.clip = audioClips[type];
        prizeAudioSource.Play();
    }
}
