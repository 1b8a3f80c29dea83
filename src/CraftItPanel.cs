/*
 * Drives a single confirmation dialog whose message and confirm action depend on a type code and
 * an item number. SetupPanel clears the confirm button's runtime listeners, writes the prompt text
 * and colour, and adds the callbacks for the chosen action. Actions include crafting, destroying
 * an item, upgrading the town, watching a reward ad, visiting the crystal shop, or returning to
 * the main menu. It then asks UIManager to open panel 5 and adds a listener that closes it. The
 * hierarchy is fixed: child 0's child 0 is the prompt Text and its child 1 is the confirm Button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CraftItPanel : MonoBehaviour {

    public static CraftItPanel info;
    /// <summary>
    /// Indexed by action: 0 holds the CraftingPanel, 1 the ActiveItemPanel, 2 the TownUpgradePanel.
    /// </summary>
    public Transform[] panels;
    private Animator anim;
    public Color[] cols;


    void Awake()
    {
        info = this;
        anim = GetComponent<Animator>();
    }

    public void SetupPanel(int type, int itemNum)
    {
        // Without clearing, listeners from every earlier setup would pile up, and one press would
        // run all previous actions too.
        transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.RemoveAllListeners();
        // Craft
        if (type == 0)
        {
            transform.GetChild(0).GetChild(0).GetComponent<Text>().color = cols[1];
            transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Craft " + Gameinfo.info.items[itemNum].name + " ?";
            // The click delegates use this copy of itemNum, taken inside this branch.
            int tempInt = itemNum;
            transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { UIManager.info.PlaySoundEffect(0); });
            transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { panels[0].GetComponent<CraftingPanel>().CraftItem(tempInt); });
        }
        // Sell
        else if(type == 1)
        {
            transform.GetChild(0).GetChild(0).GetComponent<Text>().color = cols[2];
            transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Destroy " + Gameinfo.info.items[itemNum].name + " ?";
            int tempInt = itemNum;
            transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { UIManager.info.PlaySoundEffect(0); });
            transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { panels[1].GetComponent<ActiveItemPanel>().Sell(tempInt); });
        }
        // Upgrade Town
        else if(type == 2)
        {
            transform.GetChild(0).GetChild(0).GetComponent<Text>().color = cols[3];
            // itemNum is the current town level; 2 is shown as "level 3".
            transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Upgrade Town to level " + (itemNum + 1) + " ?";
            int tempInt = itemNum;
            transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { UIManager.info.PlaySoundEffect(0); });
            transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { panels[2].GetComponent<TownUpgradePanel>().UpgradeTown(tempInt); });
        }
        // Watch Free Ad
        else if (type == 3)
        {
            transform.GetChild(0).GetChild(0).GetComponent<Text>().color = cols[3];
            transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { UIManager.info.PlaySoundEffect(0); });
            // itemNum picks the reward; values outside 0–3 leave the prompt text unchanged while
            // still wiring the sound.
            if (itemNum == 0)
            {
                transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Watch an advertisement for POWER CRYSTAL ?";
                transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { AdmobController.info.ShowRewardAd(0,0); });
            }
            else if(itemNum == 1)
            {
                transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Watch an advertisement for ENERGY CRYSTAL ?";
                transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { AdmobController.info.ShowRewardAd(0,1); });
            }
            else if (itemNum == 2)
            {
                transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Watch an advertisement to ACTIVATE DOUBLETAP ?";
                transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { AdmobController.info.ShowRewardAd(1, 0); });
            }
            else if(itemNum == 3)
            {
                // Only levels 0 and 1 have a message; other levels keep the previous text but
                // still get the ad action.
                if (Gameinfo.info.levelNum == 0)
                {
                    transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Watch an advertisement to CALL THE UFM ?";
                }
                else if (Gameinfo.info.levelNum == 1)
                {
                    transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Watch an advertisement to Wake the Dragon ?";
                }
                transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { AdmobController.info.ShowRewardAd(1, 1); });
            }

        }

        // No Crystal
        else if (type == 4)
        {
            transform.GetChild(0).GetChild(0).GetComponent<Text>().color = cols[3];
            // Items other than 0 and 1 keep the previous prompt text.
            if(itemNum == 0)
            {
                transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Not enough POWER CRYSTALS. Would you like to get some?";  
            }
            else if (itemNum == 1)
            {
                transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Not enough ENERGY CRYSTALS. Would you like to get some?";
            }
            transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { UIManager.info.PlaySoundEffect(0); });
            // Opens panel 6, which follows from the prompt offering more crystals.
            transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { UIManager.info.OpenPanel(6); });
        }

        // Go To Main Menu
        else if(type == 5)
        {
            // No click sound is added for this action, unlike the others.
            transform.GetChild(0).GetChild(0).GetComponent<Text>().color = cols[2];
            transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Go to Main Menu ?";
            transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { UIManager.info.GoToMainMenu(); });
        }

        UIManager.info.OpenPanel(5);
        // Added after the action listeners, so every type closes the dialog on confirm.
        transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { UIManager.info.ClosePanel(5); });
    }
}
