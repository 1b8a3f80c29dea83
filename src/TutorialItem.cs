/*
 * Opening a tutorial page activates it and sets its Animator's Opened flag. Closing it records
 * myNum as seen, clears the flag, and lets TutorialManager move on.
 */
using UnityEngine;

public class TutorialItem : MonoBehaviour {

    public int myNum;

    public void ActivateTutorial()
    {
        gameObject.SetActive(true);
        GetComponent<Animator>().SetBool("Opened", true);
    }

    public void CloseThis()
    {
        GameManagerMy.info.tutorialsSeen.Add(myNum);
        GetComponent<Animator>().SetBool("Opened", false);
        TutorialManager.info.ShowedTutorial();
    }
}
