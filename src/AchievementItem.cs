/*
 * Drives one achievement row. SetInfo reads the row's current tier from the task manager and shows
 * that tier's title, description, reward, progress bar and ready hint. GetReward claims the tier,
 * doubled only through a rewarded ad, then redraws the row and has the page re-sort. A row with
 * every tier claimed moves to the bottom, loses its buttons and leaves the page's item list.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class AchievementItem : MonoBehaviour
{
    private int id;
    private int status;

    private Text textTitle, textDescription, textReward, textProcess;
    private Image imageBar;
    private GameObject imageFinish;
    private PageAchievement pageAchievement;

    private void Awake()
    {
        textDescription = transform.Find("TextDescription").GetComponent<Text>();
        textTitle = transform.Find("TextTitle").GetComponent<Text>();
        textProcess = transform.Find("ImageBarBg/TextProcess").GetComponent<Text>();
        textReward = transform.Find("ImageReward/TextReward").GetComponent<Text>();
        imageBar = transform.Find("ImageBarBg/ImageBar").GetComponent<Image>();
        imageFinish = transform.Find("ImageFinish").gameObject;

        // -1 marks a row that has never been filled, so SetInfo moves it to the top on its first
        // call only.
        id = -1;
    }


    public void SetInfo(int id,PageAchievement pageAchievement)
    {
        this.pageAchievement = pageAchievement;
        bool isFinished = false;
        JsonData jd = GameManager.Instance.taskManager.achievementJd[id.ToString()] as JsonData;
        if (this.id == -1) transform.SetAsFirstSibling();
        this.id = id;
        status = GameManager.Instance.taskManager.achievementStatus[id];

        // A missing title for the current tier means every tier is claimed. status then steps back
        // to the last tier so the texts and bar below still find their keys.
        if (!jd.ContainsKey("T_" + status))
        {
            transform.SetAsLastSibling();
            transform.Find("ButtonReward").gameObject.SetActive(false);
            transform.Find("ButtonDouble").gameObject.SetActive(false);
            imageFinish.SetActive(true);
            status--;
            isFinished = true;
            pageAchievement.itemList.Remove(this);
        }

        textTitle.text = jd["T_" + status].ToString();
        textDescription.text = jd["D_" + status].ToString();
        textReward.text = GameManager.Instance.taskManager.achievementReward[id + "_" + status].ToString();
        // Bar fill is progress over the tier target, tweened over 0.3 s; for example, 3 of 10
        // fills to 0.3.
        imageBar.DOFillAmount((float)GameManager.Instance.taskManager.achievementProcess[id] / (float)GameManager.Instance.taskManager.achievementTarget[id + "_" + status], 0.3f);
        textProcess.text = GameManager.Instance.taskManager.achievementProcess[id] + " / " + GameManager.Instance.taskManager.achievementTarget[id + "_" + status];
        transform.Find("ImageIcon").GetComponent<Image>().sprite = GameManager.Instance.resManager.GetSprite("AchievementIcon", id.ToString());

        // The hint shows only on an unfinished tier whose progress has reached its target.
        if (!isFinished && GameManager.Instance.taskManager.achievementProcess[id] >= GameManager.Instance.taskManager.achievementTarget[id + "_" + status])
        {
            transform.Find("ImageHint").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("ImageHint").gameObject.SetActive(false);
        }
    }

    public void GetReward(bool isDouble)
    {
        if(isDouble)
        {
            // A doubled claim is granted only inside the ad's reward callback, and only when
            // progress meets the current tier's target; otherwise nothing is granted.
            if(GameManager.Instance.taskManager.achievementProcess.ContainsKey(id))
            {
                if(GameManager.Instance.taskManager.achievementProcess[id] >= GameManager.Instance.taskManager.achievementTarget[id + "_" + GameManager.Instance.taskManager.achievementStatus[id]])
                {
                    GameManager.Instance.adManager.ShowReward(delegate 
                    {
                        GameManager.Instance.taskManager.GetAchievementReward(id, isDouble);
                        SetInfo(id, pageAchievement);
                        pageAchievement.SortAchievement();
                    });
                }
            }
        }
        else
        {
            GameManager.Instance.taskManager.GetAchievementReward(id, isDouble);
            SetInfo(id, pageAchievement);
        }
        
        // Runs immediately; on the doubled path the ad callback sorts again once it has refreshed
        // the row.
        pageAchievement.SortAchievement();
    }
}
