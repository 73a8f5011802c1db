/*
 * Shows the NPC list as pages of eight photo buttons built from the NPCInfo JSON array. A
 * character stays locked until the game day is past its FirstMeet day. Paging and photo clicks map
 * a slot index to a character index with page * 8 + slot.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class PageCharacter : MonoBehaviour
{
    private JsonData jd;
    private int page;
    private int characterNum;
    private PageCharacterInfo pageInfo;
    void Awake()
    {
        var textAsset = GameManager.Instance.resManager.GetTextAsset("NPCInfo");
        jd = LitJson.JsonMapper.ToObject(textAsset.text);
        characterNum = jd.Count;
        page = 0;
        pageInfo = transform.Find("PageCharacterInfo").GetComponent<PageCharacterInfo>();
       
        InitPhotos(0);
    }

    /// <summary>
    /// The parameter hides the page field. Awake passes 0 and ChangePage passes the field after
    /// updating it.
    /// </summary>
    void InitPhotos(int page)
    {
        for (int i = 0; i < 8; i++)
        {
            // Slot i on page p shows character p*8+i; page 1, slot 3 is character 11. Slots past
            // the end are hidden.
            if (page * 8 + i < characterNum)
            {
                transform.Find("Photos").GetChild(i).GetComponent<Image>().sprite = GameManager.Instance.resManager.GetSprite("NPCPhotos", jd[page * 8 + i]["Character"] + "_Head");
                transform.Find("Photos").GetChild(i).gameObject.SetActive(true);
                // The check is <=, so a character is still locked on its own FirstMeet day.
                if (GameManager.Instance.dataManager.gameDay <= int.Parse(jd[page * 8 + i]["FirstMeet"].ToString()))
                {
                    transform.Find("Photos").GetChild(i).Find("ImageLock").gameObject.SetActive(true);
                    transform.Find("Photos").GetChild(i).GetComponent<Button>().interactable = false;
                }
                else
                {
                    transform.Find("Photos").GetChild(i).Find("ImageLock").gameObject.SetActive(false);
                    transform.Find("Photos").GetChild(i).GetComponent<Button>().interactable = true;
                }
            }
            else
                transform.Find("Photos").GetChild(i).gameObject.SetActive(false);
        }
    }

    public void ChangePage(bool isNext)
    {
        // With 17 characters the valid pages are 0 to 2; on page 2, (2+1)*8 = 24 is not below 17,
        // so Next does nothing.
        if (isNext && (page + 1) * 8 < characterNum)
        {
            page++;
            InitPhotos(page);
        }
        else if (!isNext && page - 1 >= 0)
        {
            page--;
            InitPhotos(page);
        }
    }

    //照片按钮点击 调用玩家资料界面并设置具体人物信息
    public void ShowNPCInfo(int index)
    {
        // index is the slot position (0 to 7), not the character index.
        pageInfo.SetInfo(page * 8 + index);
    }
}
