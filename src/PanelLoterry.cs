/*
 * Runs lottery draws. Pool ids are read from a JSON asset into three rank lists. Each draw picks a
 * rank with a roll from 1 to 100, then picks a random id within that rank, and the outcome goes
 * into res. New ids are unlocked, repeats pay coins and are stored negated, and misses are stored
 * as 0. ShowCard gives res to the card children in order, animates them in, then clears res.
 * ClosePanelCard stops and resets that display.
 */
using DG.Tweening;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class PanelLoterry : MonoBehaviour
{
    private List<int> rank_1 = new List<int>();

    private List<int> rank_2 = new List<int>();

    private List<int> rank_3 = new List<int>();

    /// <summary>
    /// Maps id strings to a rank number. Only the values 1, 2 and 3 are read, so ids with any other
    /// value are left out of every list.
    /// </summary>
    private Dictionary<string, float> lotteryPool;
    private Transform panelCard;


    List<int> res;

    Sequence sequence;

    private Text textLotteryNum;

    private void Awake()
    {
        textLotteryNum = transform.Find("Image/ImageLotteryNum/TextLotteryNum").GetComponent<Text>();

        TextAsset textAsset = GameManager.Instance.resManager.GetTextAsset("LotteryPool");

        lotteryPool = JsonConvert.DeserializeObject<Dictionary<string, float>>(textAsset.text);

        res = new List<int>();

        foreach (var t in lotteryPool.Keys)
        {
            if (lotteryPool[t] == 1)
            {
                // Keys must parse as integers; otherwise int.Parse throws and Awake stops at that
                // point.
                rank_1.Add(int.Parse(t));
            }
            else if (lotteryPool[t] == 2)
                rank_2.Add(int.Parse(t));
            else if (lotteryPool[t] == 3)
                rank_3.Add(int.Parse(t));
        }

        
        UpdateLotteryNum();

        // This is paired with the RemoveListener call in OnDestroy, so a destroyed panel no longer
        // receives updates.
        EventCenter.AddListener(EventType.LotteryChanged, UpdateLotteryNum);
    }



    /// <summary>
    /// 执行抽奖
    /// </summary>
    /// <param name="num"></param>
    public void StartLottery(int num)
    {
        // A request for more draws than the tickets held does nothing: no tickets are deducted and
        // no cards are shown.
        if (num > GameManager.Instance.dataManager.lotteryNum)
        {
            return;
        }

        // Tickets are deducted before any draw, and the save happens only after all draws are
        // done.
        GameManager.Instance.dataManager.AddLottery(-num);
        GameManager.Instance.taskManager.AchievementEvent(12,num);
        if (num == 1)
        {
            Umeng.Analytics.Event("lottery", "lottery_single");
        }
        else if (num == 10)
        {
            Umeng.Analytics.Event("lottery", "lottery_ten");
        }


            for (int i = 0; i < num; i++)
        {
            // With integer bounds, Random.Range excludes the upper bound, so the roll is 1 to 100.
            // A roll of 1–5 picks rank 1 (5%), 6–25 picks rank 2 (20%), 26–55 picks rank 3 (30%),
            // and 56–100 is a miss (45%).
            int rate = Random.Range(1, 101);

            List<int> currentRank;
            if (rate <= 5)
            {
                currentRank = rank_1;
            }
            else if (rate <= 25)
            {
                currentRank = rank_2;
            }
            else if (rate <= 55)
            {
                currentRank = rank_3;
            }
            else if (rate <= 100)
            {
                res.Add(0);
                continue;
            }
            else
            {
                currentRank = rank_1;
            }

            int ran = Random.Range(0, currentRank.Count);
            //如果解锁重复，返回40金币
            if (!GameManager.Instance.dataManager.itemStatusTable.ContainsKey(currentRank[ran]))
            {
                res.Add(currentRank[ran]);
                GameManager.Instance.dataManager.Unlock(currentRank[ran]);

            }
            else
            {
                GameManager.Instance.dataManager.AddCoins(40);
                // The negated id marks a repeat, so it can be told apart from a new unlock and
                // from the 0 that marks a miss.
                res.Add(-currentRank[ran]);
            }
            
            
        }
        GameManager.Instance.dataManager.AutoSave();
        ShowCard(num);
    }

    private void ShowCard(int num)
    {
        sequence = DOTween.Sequence();
        if (num == 1)
        {         
            panelCard = transform.Find("PanelCard");
        }
        else
        {
            panelCard = transform.Find("PanelCards");
        }

        panelCard.gameObject.SetActive(true);
        sequence.Append(panelCard.GetComponent<Image>().DOFade(1f, 0.5f));
        // The last two children are skipped. Each remaining child i takes res[i], so res must hold
        // at least that many entries.
        for (int i = 0; i < panelCard.childCount - 2; i++)
        {
            panelCard.GetChild(i).GetComponent<LotteryCard>().SetInfo(res[i]);
            var y = panelCard.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y;
            // Each card is dropped to -Screen.height and then tweened back to its saved y. The
            // cards rise one after another, 0.2 s each, after the 0.5 s panel fade.
            panelCard.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(panelCard.GetChild(i).GetComponent<RectTransform>().anchoredPosition.x, -Screen.height);
            sequence.Append(panelCard.GetChild(i).GetComponent<RectTransform>().DOAnchorPosY(y, 0.2f));
        }

        // Clearing res here stops the next draw from reusing these results as card data.
        res.Clear();
    }

    public void ClosePanelCard()
    {
        // Pausing stops any cards that are still moving before they are reset.
        sequence.Pause();
        for (int i = 0; i < panelCard.childCount - 2; i++)
        {

            panelCard.GetChild(i).GetComponent<LotteryCard>().ResetCard();

        }
        // The alpha goes back to 0, so the next ShowCard fade starts from fully transparent.
        panelCard.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        panelCard.gameObject.SetActive(false);
    }

    private void UpdateLotteryNum()
    {
        textLotteryNum.text = GameManager.Instance.dataManager.lotteryNum.ToString();
    }

    public void Close()
    {
        Destroy(gameObject);
        
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventType.LotteryChanged, UpdateLotteryNum);
    }
    
}
