/*
 * Runs the prop purchase panel, where the player picks how many of one prop to pay for with coins
 * and how many with paper money. SetInfo supplies the prop's id, its two prices and its name, and
 * each opening sets both quantities and totals to zero. The Add methods change a quantity only
 * when the result stays non-negative and its total fits the current balance, then refresh the text
 * and replay a shake. Buy charges both totals, adds the combined quantity of the item, reports it
 * and closes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PanelBuyProps : MonoBehaviour
{
	private int buyNumWithCoins;

	private int buyNumWithPaperMoney;

	private int coinsTotalCost;

	private int paperMoneyTotalCost;

	private int id;

	private int pricePaperMoney;

	private int priceCoins;

	[SerializeField]
	private Text textBuyNumWithCoins;

	[SerializeField]
	private Text textBuyNumWithPaperMoney;

	[SerializeField]
	private Text textCoinsCost;

	[SerializeField]
	private Text textPaperMoneyCost;

	[SerializeField]
	private Text textDescription;

	private Tweener tweenShakeTextBuyNumWithCoins;

	private Tweener tweenShakeTextBuyNumWithPaperMoney;

	private void Awake()
	{
		InitAnim();
	}

	private void InitAnim()
	{
		// The tween is created paused and is not auto-killed, so the same tween can be replayed
		// with Restart on every update.
		tweenShakeTextBuyNumWithCoins = textBuyNumWithCoins.transform.DOShakeScale(0.3f, new Vector3(0.15f, 0.3f), 10).SetAutoKill(false)
			.Pause();
		tweenShakeTextBuyNumWithPaperMoney = textBuyNumWithPaperMoney.transform.DOShakeScale(0.3f, new Vector3(0.15f, 0.3f), 10).SetAutoKill(false)
			.Pause();
	}

	private void OnEnable()
	{
		InitValue();
		UpdateCoinsUI();
		UpdatePaperMoneyUI();
	}

	/// <summary>
	/// The Add methods multiply by the prices set here, and OnEnable never resets them.
	/// </summary>
	public void SetInfo(int id, int pricePaperMoney, int priceCoins, string name)
	{
		this.id = id;
		this.pricePaperMoney = pricePaperMoney;
		this.priceCoins = priceCoins;
		textDescription.text = "是否购买" + name + "？";
	}

	private void InitValue()
	{
		buyNumWithCoins = 0;
		buyNumWithPaperMoney = 0;
		coinsTotalCost = 0;
		paperMoneyTotalCost = 0;
	}

	public void AddBuyNumWithCoins(int num)
	{
		// Example: priceCoins is 50 and the player holds 120 coins at quantity 2. Adding 1 gives
		// 150, which is more than 120, so nothing changes. Adding -3 gives -1 and is rejected as
		// well.
		if (buyNumWithCoins + num >= 0 && (buyNumWithCoins + num) * priceCoins <= GameManager.Instance.dataManager.playerCoins)
		{
			buyNumWithCoins += num;
			coinsTotalCost = buyNumWithCoins * priceCoins;
			UpdateCoinsUI();
		}
	}

	public void AddBuyNumWithPaperMoney(int num)
	{
		if (buyNumWithPaperMoney + num >= 0 && (buyNumWithPaperMoney + num) * pricePaperMoney <= GameManager.Instance.dataManager.paperMoney)
		{
			buyNumWithPaperMoney += num;
			paperMoneyTotalCost = buyNumWithPaperMoney * pricePaperMoney;
			UpdatePaperMoneyUI();
		}
	}

	private void UpdateCoinsUI()
	{
		textBuyNumWithCoins.text = buyNumWithCoins.ToString();
		textCoinsCost.text = coinsTotalCost.ToString();
		tweenShakeTextBuyNumWithCoins.Restart();
	}

	private void UpdatePaperMoneyUI()
	{
		textBuyNumWithPaperMoney.text = buyNumWithPaperMoney.ToString();
		textPaperMoneyCost.text = paperMoneyTotalCost.ToString();
		tweenShakeTextBuyNumWithPaperMoney.Restart();
	}

	public void Buy()
	{
		// A zero total subtracts nothing, so paying with only one currency leaves the other
		// balance as it was.
		GameManager.Instance.dataManager.AddPaperMoney(-paperMoneyTotalCost);
		GameManager.Instance.dataManager.AddCoins(-coinsTotalCost);
		GameManager.Instance.dataManager.AddItem(id, buyNumWithCoins + buyNumWithPaperMoney);
		Umeng.Analytics.Event("store_buy", "store_buy_" + id + "_" + (buyNumWithCoins + buyNumWithPaperMoney));
		EventCenter.Broadcast(EventType.AssistantPropNumChanged);
		Close();
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
