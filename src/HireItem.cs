/*
 * Runs one entry in the assistant hire list. SetInfo fills it from a JSON record and an id and
 * picks which of the hire button, use button and selected mark to show. Hiring deducts the price
 * from paper money or coins and unlocks the id. Using the assistant goes through
 * dataManager.ChangeSkin, and this entry updates its buttons only when a ChangeSkin event arrives.
 * Tapping the entry opens the attribute panel for its id.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HireItem : MonoBehaviour, IPointerClickHandler
{
	/// <summary>
	/// Raw record for this assistant; "price", "priceType" and "name" are read from it.
	/// </summary>
	private JsonData infoJd;
	[SerializeField]
	private Text textPrice;
	[SerializeField]
	private Text textName;
	[SerializeField]
	private Button buttonUse;
	[SerializeField]
	private Button buttonHire;
	[SerializeField]
	private Image imageSelected;
	[SerializeField]
	private Image imagePhoto;
	private int id;
	private int price;
	/// <summary>
	/// 0 charges paper money and 1 charges coins; any other value makes HireAssistant do nothing.
	/// </summary>
	private int priceType;

	private void Awake()
	{
		EventCenter.AddListener<string, int>(EventType.ChangeSkin, ChangeButtonUse);
	}

	public void SetInfo(JsonData jd,int id)
	{
		this.id = id;
		infoJd = jd;
		// Values are read as text then parsed, so a non-integer price or priceType throws
		// FormatException.
		price = int.Parse(infoJd["price"].ToString());
		priceType = int.Parse(infoJd["priceType"].ToString());
		textPrice.text = price.ToString();
		textName.text = infoJd["name"].ToString();
		imagePhoto.sprite = GameManager.Instance.resManager.GetSprite("AssistantInHire", id.ToString());
		// Not owned: only the hire button is turned on, and the use button and selected mark stay
		// as the prefab set them.
		if (!GameManager.Instance.dataManager.itemStatusTable.ContainsKey(id))
		{
			buttonHire.gameObject.SetActive(true);
		}
		else
		{
			// Owned: the current assistant shows the selected mark, and every other owned
			// assistant shows the use button.
			buttonUse.gameObject.SetActive(!(GameManager.Instance.dataManager.curSkinDict["Assistant"] == id));
			imageSelected.gameObject.SetActive(GameManager.Instance.dataManager.curSkinDict["Assistant"] == id);
		}
	}

	public void HireAssistant()
	{
		if (priceType == 0)
		{
			if (GameManager.Instance.dataManager.paperMoney >= price)
			{
				// A negative amount is passed to deduct the price.
				GameManager.Instance.dataManager.AddPaperMoney(-price);
				GameManager.Instance.dataManager.Unlock(id);
				// After a purchase the entry shows Use, but it is not selected until UseAssistant
				// is pressed.
				buttonHire.gameObject.SetActive(false);
				buttonUse.gameObject.SetActive(true);
				Umeng.Analytics.Event("hire", "hire_buy_" + id);
			}
			else
			{
				// An insufficient balance opens the not-enough panel and leaves the balance and
				// ownership unchanged.
				Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelNotEnough"],
					GameManager.Instance.uiManager.canvasUI.transform);
			}
		}

		if (priceType == 1)
		{
			if (GameManager.Instance.dataManager.playerCoins >= price)
			{
				GameManager.Instance.dataManager.AddCoins(-price);
				GameManager.Instance.dataManager.Unlock(id);
				buttonHire.gameObject.SetActive(false);
				buttonUse.gameObject.SetActive(true);
				Umeng.Analytics.Event("hire","hire_buy_"+id);
			}
			else
			{
				Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelNotEnough"],
					GameManager.Instance.uiManager.canvasUI.transform);
			}
		}
	}

	public void UseAssistant()
	{
		GameManager.Instance.dataManager.ChangeSkin("Assistant", id);
		Umeng.Analytics.Event("hire","hire_use_"+id);
	}

	private void ChangeButtonUse(string type, int id)
	{
		// The parameter id is the newly chosen assistant and this.id is this entry's; entries not
		// yet hired ignore the event so their hire button stays.
		if (type == "Assistant" && GameManager.Instance.dataManager.itemStatusTable.ContainsKey(this.id))
		{
			if (id != this.id)
			{
				buttonUse.gameObject.SetActive(true);
				imageSelected.gameObject.SetActive(false);
			}
			else
			{
				buttonUse.gameObject.SetActive(false);
				imageSelected.gameObject.SetActive(true);
			}
		}
	}

	private void OnDestroy()
	{
		// Matches the subscription in Awake so a destroyed entry is no longer called by the event.
		EventCenter.RemoveListener<string, int>(EventType.ChangeSkin, ChangeButtonUse);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelAssistantAttribute"],
			GameManager.Instance.uiManager.canvasUI.transform).GetComponent<PanelAssistantAttribute>().SetInfo(id);
		Umeng.Analytics.Event("hire","hire_open_attribute_"+id);
	}
}
