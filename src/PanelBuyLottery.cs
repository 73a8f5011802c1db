/*
 * Runs the lottery ticket shop panel. Each time it opens, it sets the quantity back to one and
 * clears the daily ad counter if the saved ad date is not today. PlusNum and MinusNum keep the
 * quantity between 1 and 99 at 40 coins a ticket. Buy spends coins and AdBuy gives one ticket
 * after a rewarded ad, and both close the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelBuyLottery : MonoBehaviour
{
	private Text textNum;

	private Text textCost;

	private Text textAdCount;

	private int buyNum;

	private int cost;

	private int lotteryAdCount;

	private DateTime lastLotteryAdDate;

	private void Awake()
	{
		textNum = transform.Find("Image/TextNum").GetComponent<Text>();
		textCost = transform.Find("Image/TextCost").GetComponent<Text>();
		textAdCount = transform.Find("Image/ButtonAd/TextAdCount").GetComponent<Text>();
		// This is read only once, here; after that OnEnable keeps the field and the saved string
		// in step.
		lastLotteryAdDate = DateTime.Parse(GameManager.Instance.dataManager.GetString("lastLotteryAdDate", DateTime.MinValue.ToString()));
	}

	private void OnEnable()
	{
		buyNum = 1;
		cost = buyNum * 40;
		textNum.text = buyNum.ToString();
		textCost.text = cost.ToString();
		DateTime date = DateTime.Now.Date;
		// Only the calendar dates are compared, so the counter clears on the first opening of each
		// new day.
		if (lastLotteryAdDate.Date != date)
		{
			Debug.Log(111);
			GameManager.Instance.dataManager.SetInt("lotteryAdCount", 0);
			GameManager.Instance.dataManager.SetString("lastLotteryAdDate", date.ToString());
			lastLotteryAdDate = date;
		}
		lotteryAdCount = GameManager.Instance.dataManager.GetInt("lotteryAdCount", 0);
		textAdCount.text = lotteryAdCount + "/3";
	}

	public void PlusNum()
	{
		if (buyNum < 99)
		{
			buyNum++;
			textNum.text = buyNum.ToString();
			cost = buyNum * 40;
			textCost.text = cost.ToString();
		}
	}

	public void MinusNum()
	{
		if (buyNum > 1)
		{
			buyNum--;
			textNum.text = buyNum.ToString();
			cost = buyNum * 40;
			textCost.text = cost.ToString();
		}
	}

	public void Buy()
	{
		if (GameManager.Instance.dataManager.playerCoins >= cost)
		{
			GameManager.Instance.dataManager.AddCoins(-cost);
			// Every full ten tickets adds one free: 25 tickets cost 25 * 40 = 1000 coins and give
			// 25 + 25/10 = 27.
			GameManager.Instance.dataManager.AddLottery(buyNum + buyNum / 10);
			Umeng.Analytics.Event("lottery", "lottery_buy_" + buyNum);
			Close();
			EventCenter.Broadcast(EventType.ShowWarning, "购买成功");
		}
		else
		{
			EventCenter.Broadcast(EventType.ShowWarning, "金币不足");
		}
	}

	public void AdBuy()
	{
		if (lotteryAdCount < 3)
		{
			// The ticket, the counter and its saved value change only when ShowReward invokes this
			// callback.
			GameManager.Instance.adManager.ShowReward(delegate
			{
				GameManager.Instance.dataManager.AddLottery(1);
				lotteryAdCount++;
				GameManager.Instance.dataManager.SetInt("lotteryAdCount", lotteryAdCount);
				Umeng.Analytics.Event("lottery", "lottery_watch_ad");
				Close();
				EventCenter.Broadcast(EventType.ShowWarning, "购买成功");
			});
		}
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
