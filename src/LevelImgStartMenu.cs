/*
 * Locks or unlocks the level button at child 1 by comparing curScore with tapCost, with
 * LevelManager.info.unlockAll overriding. Unlocked, it shows imgs[0] and can be clicked; locked,
 * it shows imgs[1], is disabled, and displays a label such as "40 / 100".
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelImgStartMenu : MonoBehaviour {

    public int tapCost;
    public Sprite[] imgs;

    public void SetImage(int curScore)
    {
        // Returns without change when child 1 has no children, since both branches use its child
        // 0.
        if (transform.GetChild(1).childCount == 0)
            return;

        if (curScore >= tapCost || LevelManager.info.unlockAll)
        {
            transform.GetChild(1).GetComponent<Image>().sprite = imgs[0];
            transform.GetChild(1).GetComponent<Button>().interactable = true;
            transform.GetChild(1).GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            transform.GetChild(1).GetComponent<Image>().sprite = imgs[1];
            transform.GetChild(1).GetComponent<Button>().interactable = false;
            transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
            transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text = curScore + " / " + tapCost;
        }
    }
}
