/*
 * Runs start-menu tasks: shows the first-run or rating tutorial, prints the app version, waits for
 * network time to set up the seasonal and achievements buttons, and fills a shared confirmation
 * dialog. SetupPanel rewrites the dialog's title and confirm button for a world reset or for
 * quitting, then opens it through UIManager panel 2; the confirm button also closes that panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class AreYouSureStartMenu : MonoBehaviour {

	public static AreYouSureStartMenu info;
    public Transform[] panels;
    public Color[] cols;
    private Animator anim;
    public Text versionTxt;

    public GameObject christmasButton, achievementsButton;


    private void Awake()
    {
        info = this;
        anim = GetComponent<Animator>();
    }


   
    // Use this for initialization
	void Start () {

		// Tutorial 0 takes priority; tutorial 7 appears only after 0 has been seen and while
		// showRateUsAtStartMenu is set, so at most one shows per start.
		if(!GameManagerMy.info.tutorialsSeen.Contains(0))
            TutorialManager.info.ShowTutorial(0);
        else if(!GameManagerMy.info.tutorialsSeen.Contains(7) && GameManagerMy.info.showRateUsAtStartMenu)
            TutorialManager.info.ShowTutorial(7);

        versionTxt.text = "v" + Application.version;

        StartCoroutine(CheckTimeIsSet());
    }

    IEnumerator CheckTimeIsSet()
    {
        while (true)
        {
            // Polls each fixed step until the time is set and came from the internet, then
            // configures the buttons once and ends; until then they keep their scene state.
            if (TimeHandler.info.timeIsSet() && TimeHandler.info.internetTime)
            {
                // Check for Christmas

                if( TimeHandler.info.month == 12 )
                {
                    christmasButton.SetActive(true);
                    christmasButton.GetComponent<Button>().interactable = true;
                }else if(TimeHandler.info.month == 11)
                {
                    christmasButton.SetActive(true);
                    christmasButton.GetComponent<Button>().interactable = false;
                    Color tempColor = christmasButton.GetComponent<Image>().color;
                    tempColor.a = 0.5f;
                    christmasButton.GetComponent<Image>().color = tempColor;
                    christmasButton.transform.GetChild(1).gameObject.SetActive(true);
                    // Days left until December 1, e.g. on November 20 it shows "11 More Days !".
                    christmasButton.transform.GetChild(1).GetComponent<Text>().text = (31 - TimeHandler.info.day) + " More Days !" ;
                    

                }

                // Outside December, any entries in localAchievements[1] are cleared.
                if (TimeHandler.info.month < 12 && TimeHandler.info.localAchievements[1].Count > 0)
                {
                    TimeHandler.info.localAchievements[1].Clear();
                }

                achievementsButton.SetActive(true);

                yield break;
            }

            yield return new WaitForFixedUpdate();
        }

    }

    public void SetupPanel(int type, int num)
    {
        // The same confirm button is reused on every call, so old listeners are removed first;
        // otherwise a reset confirm could also quit.
        transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.RemoveAllListeners();
        if (type == 0)
        {
            transform.GetChild(0).GetChild(0).GetComponent<Text>().color = cols[3];
            // num is zero-based, so world 0 shows as "Reset World 1 ?".
            transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Reset World " + (num + 1) + " ?";

            int tempInt = num;

            transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => UIManager.info.PlaySoundEffect(0));
            transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => panels[0].GetComponent<LevelManager>().ResetLevel(tempInt));
        }
        else if (type == 1)
        {
            transform.GetChild(0).GetChild(0).GetComponent<Text>().color = cols[2];
            transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Leave Tap'n'Build ?";

            transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => UIManager.info.QuitApplication());
        }


        // The close listener is added last, so on confirm the chosen action runs before the panel
        // closes. A type other than 0 or 1 keeps the previous title and leaves only this close
        // listener.
        UIManager.info.OpenPanel(2);
        transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => UIManager.info.ClosePanel(2));
    }
}
