/*
 * Shows one tutorial at a time from its TutorialItem children, skipping any whose number is
 * already in GameManagerMy.info.tutorialsSeen. Requests made while a tutorial is open are queued
 * and replayed once the open one reports through ShowedTutorial. Child 0 is switched on while a
 * tutorial is showing. info points at the most recently awoken instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour {

    public static TutorialManager info;

    private GameObject rayBlock;
    public bool showing;

    private List<int> showBuffer = new List<int>();

    void Awake()
    {
        info = this;
        rayBlock = transform.GetChild(0).gameObject;
    }

    public void ShowTutorial(int num)
    {
        // Queued numbers are only checked against tutorialsSeen when replayed. A duplicate is
        // dropped then, because CloseThis marks the tutorial seen before calling ShowedTutorial.
        if (showing)
        {
            showBuffer.Add(num);
            return;
        }

        // An unseen number with no matching child does nothing and leaves showing false.
        if (!GameManagerMy.info.tutorialsSeen.Contains(num))
        {
            for (int i = 0; i < transform.childCount; i++)
                if (transform.GetChild(i).GetComponent<TutorialItem>() && transform.GetChild(i).GetComponent<TutorialItem>().myNum == num)
                {
                    rayBlock.SetActive(true);
                    showing = true;
                    transform.GetChild(i).GetComponent<TutorialItem>().ActivateTutorial();

                    return;
                }
        }
    }

    public void ShowedTutorial()
    {
        rayBlock.SetActive(false);
        showing = false;

        // Shows the next queued tutorial before removing it; a seen one is dropped and the next
        // one is tried.
        while (showBuffer.Count > 0 && !showing)
        {
            ShowTutorial(showBuffer[0]);
            showBuffer.RemoveAt(0);
        }

        // Achievement 20 is reported once seven or more tutorials have been seen and it is not yet
        // recorded as done.
        if (GameManagerMy.info.tutorialsSeen.Count >= 7 && !GameManagerMy.info.achievementsDone.Contains(20))
            PlayGames.info.AchievementDone(20);
    }
}
