/*
 * Guide menu. Awake sets the time scale to 0 and builds one button per entry in the "Guide" JSON.
 * Each button opens the page with the same index. The "{i}GuideReward" flags choose whether a
 * button shows the reward icon or the finished icon. Close first closes an open page, and a second
 * Close destroys the panel and restores the time scale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class PanelGuide : MonoBehaviour
{
    [SerializeField] GameObject buttonGuidePrefab;
    [SerializeField] GameObject[] pages;
    /// <summary>
    /// A value of -1 means no page is open, which makes the next Close destroy the whole panel.
    /// </summary>
    int curPage = -1;
    [SerializeField] Transform _content;
    List<Button> buttonList;
    private void Awake()
    {
        Time.timeScale = 0;
        buttonList = new List<Button>();
        JsonData guideJD = JsonMapper.ToObject(GameManager.Instance.resManager.GetTextAsset("Guide").text);
        for (int i = 0; i < guideJD.Count; i++)
        {
            Button button = Instantiate(buttonGuidePrefab, _content).GetComponent<Button>();
            // The loop variable is copied so each button's listener captures its own index rather
            // than the final value of i.
            int index = i;
            button.onClick.AddListener(() => ShowPage(index));
            button.transform.Find("Text").GetComponent<Text>().text = guideJD[i].ToString();
            // The key looks like "0GuideReward". A value of 1 means the reward was collected, so
            // the button shows the finished icon.
            if (GameManager.Instance.dataManager.GetInt(i + "GuideReward") == 1)
            {
                button.transform.Find("ImageReward").gameObject.SetActive(false);
                button.transform.Find("ImageFinish").gameObject.SetActive(true);
            }
            buttonList.Add(button);
        }
    }

    private void ShowPage(int index)
    {
        // Pages are matched to JSON entries by position, so the pages array needs at least as many
        // items as the JSON has entries.
        pages[index].SetActive(true);
        curPage = index;
    }

    public void Close()
    {
        if (curPage == -1)
        {
            Destroy(gameObject);
            Time.timeScale = 1;
        }
        else
        {
            pages[curPage].SetActive(false);
            // The flag is checked again because it may have changed while the page was open. This
            // updates that button's icons without rebuilding the list.
            if (GameManager.Instance.dataManager.GetInt(curPage + "GuideReward") == 1)
            {
                buttonList[curPage].transform.Find("ImageReward").gameObject.SetActive(false);
                buttonList[curPage].transform.Find("ImageFinish").gameObject.SetActive(true);
            }
            curPage = -1;
        }
    }
}
