/*
 * Fills and refreshes the two statistics pages. Child 0 of the panel lists tap counts per resource
 * type and child 1 lists tool counts per item, all for the current level. CheckPanel runs on every
 * enable. It builds each page's rows only the first time, in the same order as
 * Gameinfo.info.resPrefabs and items, and then starts a coroutine that rewrites the totals and row
 * values every 0.2 seconds. That coroutine runs until the panel is disabled. The two scroll views
 * drive matching sliders.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StatsPanel : MonoBehaviour
{
    public GameObject statPrefab;
    public Sprite totalTapImg;
    public Slider[] slider;
    public ScrollRect[] scrollRect;

    /// <summary>
    /// One flag per child of the panel; only the first two flags are used, each marking a page
    /// whose rows have been built.
    /// </summary>
    System.Collections.Generic.List<bool> stuffCreated = new System.Collections.Generic.List<bool>();

    void Awake()
    {
        for(int i=0;i<transform.childCount;i++)
        {
            stuffCreated.Add(false);
        }
    }

    void Start()
    {
        scrollRect[0].onValueChanged.AddListener(ScrollValueChanged0);
        scrollRect[1].onValueChanged.AddListener(ScrollValueChanged1);
    }

    void ScrollValueChanged0(Vector2 pos)
    {

        // Copies the vertical scroll position to the slider: 1 is the top of the list and 0 is the
        // bottom.
        slider[0].value = scrollRect[0].verticalNormalizedPosition;
    }

    void ScrollValueChanged1(Vector2 pos)
    {
        slider[1].value = scrollRect[1].verticalNormalizedPosition;
    }

    /// <summary>
    /// The row containers are found by child position: page, then child 1, then child 0. Reordering
    /// the panel's hierarchy breaks both the build and the refresh.
    /// </summary>
    public void CheckPanel()
    {
        //if my panels not created
        if(!stuffCreated[0])
        {
            stuffCreated[0] = true;
            //first panel
            for (int i = 0; i < Gameinfo.info.resPrefabs.Length; i++)
            {
                GameObject g = Instantiate(statPrefab, Vector3.zero, Quaternion.identity);
                g.transform.SetParent(transform.GetChild(0).GetChild(1).GetChild(0), false);
                g.transform.localScale = Vector3.one;
                g.transform.GetChild(0).GetComponent<Image>().sprite = Gameinfo.info.resImgs[i];
                g.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = Gameinfo.info.resPrefabs[i].name;
                g.transform.GetChild(1).GetComponent<Text>().text = ScoreManagerMy.info.tapScores[Gameinfo.info.levelNum][i].ToString();
            }
        }
        if(!stuffCreated[1])
        {
            stuffCreated[1] = true;
            //second panel
            for (int i = 0; i < Gameinfo.info.items.Length; i++)
            {
                GameObject g = Instantiate(statPrefab, Vector3.zero, Quaternion.identity);
                g.transform.SetParent(transform.GetChild(1).GetChild(1).GetChild(0), false);
                g.transform.localScale = Vector3.one;
                g.transform.GetChild(0).GetComponent<Image>().sprite = Gameinfo.info.items[i].GetComponent<Image>().sprite;
                g.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = Gameinfo.info.items[i].name;
                g.transform.GetChild(1).GetComponent<Text>().text = ScoreManagerMy.info.toolScores[Gameinfo.info.levelNum][i].ToString();
            }
        }
        // Started by name, so OnDisable can stop it by name.
        StartCoroutine("UpdateValues");
    }

    /// <summary>
    /// Row i is paired with score index i, which holds only because the rows were built in resource
    /// and item order.
    /// </summary>
    IEnumerator UpdateValues()
    {
        while(true)
        {
            // Both pages show the same total tap count.
            transform.GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().text = ScoreManagerMy.info.GetTotalScore().ToString();
            transform.GetChild(1).GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().text = ScoreManagerMy.info.GetTotalScore().ToString();
            
            for (int i = 0; i < transform.GetChild(1).GetChild(1).GetChild(0).childCount; i++)
            {
                transform.GetChild(1).GetChild(1).GetChild(0).GetChild(i).GetChild(1).GetComponent<Text>().text = ScoreManagerMy.info.toolScores[Gameinfo.info.levelNum][i].ToString();
            }
            
            for (int i = 0; i < transform.GetChild(0).GetChild(1).GetChild(0).childCount; i++)
            {
                transform.GetChild(0).GetChild(1).GetChild(0).GetChild(i).GetChild(1).GetComponent<Text>().text = ScoreManagerMy.info.tapScores[Gameinfo.info.levelNum][i].ToString();
            }
            
            yield return new WaitForSeconds(0.2f);
        }
    }

    void OnEnable()
    {
        CheckPanel();
    }

    void OnDisable()
    {
        StopCoroutine("UpdateValues");
    }
}
