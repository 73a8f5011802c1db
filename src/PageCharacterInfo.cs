/*
 * Loads the character records from the NPCInfo text asset as a JSON array and fills the page with
 * one record at a time. SetInfo opens the page on a record and stores its index, which ShowStory
 * and ChangePage then reuse, so SetInfo must run first. The NPC manager's relationship value sets
 * the bar and unlocks the extra stories.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

//人物簿
public class PageCharacterInfo : MonoBehaviour
{
    /// <summary>
    /// Array of character records indexed by page, read for Name, Character, Story_1 to Story_3 and
    /// FirstMeet.
    /// </summary>
    private JsonData jd;

    private Image imageRe;
    private Image imagePhoto;
    private Text textName;
    private Text textStory;
    public Button[] storyButtons;//三个故事按钮 + 图片 + 锁
    private int curNPCIndex;
    private int maxPage;

    private void Awake()
    {
        //这里需要json
        TextAsset t = GameManager.Instance.resManager.GetTextAsset("NPCInfo");
        jd = JsonMapper.ToObject(t.text);

        // Pages run from 0 to maxPage - 1.
        maxPage = jd.Count;

        textName = transform.Find("ImageName/TextName").GetComponent<Text>();
        textStory = transform.Find("ScrollBg/View/TextStory").GetComponent<Text>();
        imageRe = transform.Find("ImageReBg/ImageReMask/ImageRe").GetComponent<Image>();
        imagePhoto = transform.Find("ImagePhoto").GetComponent<Image>();
    }

    public void SetInfo(int index)
    {
        gameObject.SetActive(true);
        curNPCIndex = index;

        string name = jd[index]["Name"].ToString();
        int re = 0;
        if (GameManager.Instance.npcManager.relationDict.ContainsKey(jd[index]["Character"].ToString()))
        {
            re = GameManager.Instance.npcManager.relationDict[jd[index]["Character"].ToString()];
            // The bar's grandparent holds the whole bar group, which shows only for characters
            // with a relationship entry; other characters keep re at 0.
            imageRe.transform.parent.parent.gameObject.SetActive(true);
        }
        else
        {
            imageRe.transform.parent.parent.gameObject.SetActive(false);
        }

        // Relationship is on a 0-100 scale, so 50 fills the bar halfway.
        imageRe.fillAmount = re / 100.0f;

        textName.text = name;
        imagePhoto.sprite = GameManager.Instance.resManager.GetSprite("NPCPhotos", jd[index]["Character"].ToString());

        // Spaces become non-breaking so the Text does not wrap lines at them.
        textStory.text = jd[index]["Story_1"].ToString().Replace(' ', '\u00a0');

        storyButtons[0].interactable = false;

        // Story 2 unlocks at relationship 50 and story 3 at 100.
        storyButtons[1].interactable = re >= 50;

        storyButtons[2].interactable = re >= 100;

        // Without a second story, both extra buttons are hidden.
        if (!jd[index].ContainsKey("Story_2") || string.IsNullOrEmpty(jd[index]["Story_2"].ToString()))
        {
            storyButtons[1].gameObject.SetActive(false);
            storyButtons[2].gameObject.SetActive(false);
        }
        else
        {
            storyButtons[1].gameObject.SetActive(true);
            storyButtons[2].gameObject.SetActive(true);
            storyButtons[1].transform.Find("ImageLock").gameObject.SetActive(re < 50);
            storyButtons[2].transform.Find("ImageLock").gameObject.SetActive(re < 100);
        }
    }

    //这里可以切换故事
    public void ShowStory(int index)
    {
        // Button index is zero-based, so index 1 shows Story_2.
        textStory.text = jd[curNPCIndex]["Story_" + (index + 1)].ToString().Replace(' ', '\u00a0');

        for (int i = 0; i < storyButtons.Length; i++)
        {
            storyButtons[i].interactable = !(i == index) && (i == 0 || !storyButtons[i].transform.Find("ImageLock").gameObject.activeSelf);
        }
    }
    
    //这里可以切换left和right
    public void ChangePage(bool isNext)
    {
        if (isNext && curNPCIndex + 1 < maxPage)
        {
            // A neighbour opens only after its first-meet day: with FirstMeet 3, day 3 is blocked
            // and day 4 passes.
            if (GameManager.Instance.dataManager.gameDay <= int.Parse(jd[curNPCIndex + 1]["FirstMeet"].ToString()))
            {
                return;
            }
            
            curNPCIndex += 1;

            SetInfo(curNPCIndex);
        }
        else if (!isNext && curNPCIndex - 1 >= 0)
        {
            if (GameManager.Instance.dataManager.gameDay <= int.Parse(jd[curNPCIndex -1]["FirstMeet"].ToString()))
            {
                return;
            }
            
            curNPCIndex -= 1;

            SetInfo(curNPCIndex);
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
