/*
 * Shows the current challenge's description, reward and progress bar. Descriptions come from the
 * "Challenge" section of the TaskDescription JSON, keyed by the challenge ID as a string. The
 * numbers come from the task manager.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class PageChallenge : MonoBehaviour
{
    Text textDescription;
    Text textReward;
    Image imageBar;
    JsonData jd;
    int curID;
    private void Awake()
    {
        var textAsset = GameManager.Instance.resManager.GetTextAsset("TaskDescription");
        jd = JsonMapper.ToObject(textAsset.text)["Challenge"];
        textDescription = transform.Find("Image/ImageDescription/TextDescription").GetComponent<Text>();
        textReward = transform.Find("Image/ImageReward/TextReward").GetComponent<Text>();
        imageBar = transform.Find("Image/ImageBarBg/ImageBar").GetComponent<Image>();
        InitInfo();
    }
    void InitInfo()
    {
        curID = GameManager.Instance.taskManager.curChallengeID;
        textDescription.text = jd[curID.ToString()].ToString();
        textReward.text = GameManager.Instance.taskManager.challengeReward[curID].ToString();
        // The ratio fills the bar, e.g. progress 3 of target 4 gives 0.75.
        imageBar.fillAmount = (float)GameManager.Instance.taskManager.curChallengeProcess / (float)GameManager.Instance.taskManager.challengeTarget[curID];
    }

    public void GetReward(bool isDouble)
    {
        GameManager.Instance.taskManager.GetChallengeReward(isDouble);
        // The page reads the task manager again after the claim so it shows whatever challenge and
        // progress the manager now holds.
        InitInfo();
    }
}
