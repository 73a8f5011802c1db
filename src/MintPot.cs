/*
 * Runs a mint pot that goes up one stage each time it is watered or sped up, and gives mint when
 * harvested at stage 3. The stage and the watered flag are stored in dataManager as MintPotStatus
 * and MintIsWatered, and Awake reads them back. SetStatus saves the stage and fades in only that
 * stage's image. A NextDay event clears the watered flag so the water panel can show again. The
 * pot stays hidden while item 7 is missing from itemStatusTable, until UnlockMint fires. The
 * equipped pot skin may add to the MintMul multiplier that sizes each harvest.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MintPot : MonoBehaviour, IPointerClickHandler
{
	public int status;  //薄荷苗状态，0:今日刚出生，1-2:破土长成大植株，3:得到薄荷叶
	
	/// <summary>
	/// Equals the number of stage images plus one, since stage 0 has no image. SetStatus ignores
	/// any status at or above it.
	/// </summary>
	private int statusCount;
	
	private Image selfImage;
	
	private Transform _wateringCan;
	
	public bool isWatered;

	[SerializeField]
	private GameObject[] statusGameObjects;
	private GameObject uiWater;  //点击浇水后出现的panel
	private GameObject uiGetMint;  //点击收获薄荷后出现的panel

	/// <summary>
	/// Pot skin ids that carry a bonus, mapped to the multiplier they raise and the amount each
	/// adds while equipped.
	/// </summary>
	private Dictionary<int, MulType> mulTypeDict;
	private Dictionary<int, float> mulValueDict;
	
	private void Awake()
	{
		InitDict();
		uiWater = transform.Find("UIWater").gameObject;
		uiGetMint = transform.Find("UIGetMint").gameObject;
		_wateringCan = transform.Find("ImageWateringCan");
		status = GameManager.Instance.dataManager.GetInt("MintPotStatus", 0);
		isWatered = GameManager.Instance.dataManager.GetInt("MintIsWatered", 0) == 1;
		statusCount = statusGameObjects.Length+1;
		// Stage i+1 uses image i, so at status 0 every image is hidden. These fades take zero time
		// so the pot opens already showing its stage.
		for (var i = 0; i < statusCount-1; i++)
		{
			if (i+1 == status)
			{
				statusGameObjects[i].GetComponent<Image>().DOFade(1, 0);
			}
			else
			{
				statusGameObjects[i].GetComponent<Image>().DOFade(0, 0);
			}
		}
		
		SetStatus(status);
		EventCenter.AddListener(EventType.NextDay, OnNextDay);
		if (!GameManager.Instance.dataManager.itemStatusTable.ContainsKey(7))
		{
			gameObject.SetActive(false);
			EventCenter.AddListener(EventType.UnlockMint, Unlock);
		}
		selfImage = transform.Find("ImagePot").GetComponent<Image>();
		EventCenter.AddListener<string, int>(EventType.ChangeSkin, ChangeSkin);
		// Equip adds the loaded skin's bonus. ChangeSkin removes the old skin's bonus before
		// adding the new one, so MintMul holds only the equipped pot's share.
		curID = GameManager.Instance.dataManager.curSkinDict["Pot"];
		selfImage.sprite = GameManager.Instance.resManager.GetSprite("Skin", curID.ToString());
		Equip(curID);
	}
	
	private void InitDict()
	{
		mulTypeDict = new Dictionary<int, MulType>()
		{
			{62, MulType.MintMul},
			{63, MulType.MintMul},
			{64, MulType.MintMul},
			{65, MulType.MintMul},
			{66, MulType.MintMul},
			{700, MulType.MintMul},
			{701, MulType.MintMul},
			{702, MulType.MintMul},
		};
		mulValueDict = new Dictionary<int, float>()
		{
			{62, 0.4f},
			{63, 0.6f},
			{64, 0.4f},
			{65, 0.6f},
			{66, 0.6f},
			{700, 0.4f},
			{701, 0.4f},
			{702, 0.4f},
		};
	}
	
	
	private int curID;
	private void ChangeSkin(string type, int id)
	{
		if (type == "Pot")
		{
			Unequip(curID);
			selfImage.sprite = GameManager.Instance.resManager.GetSprite("Skin", id.ToString());
			curID = id;
			Equip(id);
		}
	}
	
	/// <summary>
	/// 解锁薄荷
	/// </summary>
	private void Unlock()
	{
		var y = transform.localPosition.y;
		// Jumps 200 units up at once, then slides back down over half a second.
		transform.DOLocalMoveY(y + 200, 0);
		gameObject.SetActive(true);
		transform.DOLocalMoveY(y, 0.5f);
		EventCenter.RemoveListener(EventType.UnlockMint, Unlock);
	}

	/// <summary>
	/// 设置薄荷状态
	/// </summary>
	/// <param name="status"></param>
	private void SetStatus(int status)
	{
		if (status >= statusCount)
		{
			return;
		}

		// At stage 3 only the harvest panel shows. Below 3, the water panel shows if the pot is
		// unwatered, and is left as it is otherwise.
		if (status == 3)
		{
			uiGetMint.gameObject.SetActive(true);
			uiWater.SetActive(false);
		}
		else if (!isWatered)
		{
			uiWater.SetActive(true);
		}

		this.status = status;
		GameManager.Instance.dataManager.SetInt("MintPotStatus", status);
		for (var i = 0; i < statusCount-1; i++)
		{
			if (i+1 == status)
			{
				statusGameObjects[i].GetComponent<Image>().DOFade(1, 0.5f);
			}
			else
			{
				statusGameObjects[i].GetComponent<Image>().DOFade(0, 0.5f);
			}
		}
	}
	
	/// <summary>
	/// 第二天后恢复未浇水状态
	/// </summary>
	private void OnNextDay()
	{
		// An unwatered pot is left untouched. A watered one is reset, and SetStatus brings back
		// the water panel.
		if (isWatered)
		{
			isWatered = false;
			GameManager.Instance.dataManager.SetInt("MintIsWatered", 0);
			GameManager.Instance.dataManager.SetInt("MintPotStatus", status);
			SetStatus(status);
		}
	}

	/// <summary>
	/// 浇水并播放浇水动画与粒子特效
	/// </summary>
	public void Water()
	{
		isWatered = true;
		GameManager.Instance.dataManager.SetInt("MintIsWatered", 1);
		uiWater.SetActive(false);
		// Watering moves the pot up one stage. Three waterings take it from 0 to the harvest
		// stage.
		status += 1;
		SetStatus(status);
		Umeng.Analytics.Event("mint", "mint_water");
		//出现浇水动画
		var sequence = DOTween.Sequence();
		sequence.Append(_wateringCan.GetComponent<Image>().DOFade(1, 0.5f));
		sequence.Join(_wateringCan.DORotate(new Vector3(0, 0, -45f), 0.5f).OnComplete(() =>
		{
			GetComponentInChildren<ParticleSystem>().Play();
		}));
		// Inside the sequence, the fade-out waits 1.5 seconds after the tilt. The rotation reset
		// then waits another 1.5 seconds.
		sequence.Append(_wateringCan.GetComponent<Image>().DOFade(0, 0.5f).SetDelay(1.5f));
		sequence.Append(_wateringCan.DORotate(new Vector3(0, 0, 0), 0f).SetDelay(1.5f));
	}

	/// <summary>
	/// 获得薄荷
	/// </summary>
	public void GetMint()
	{
		GameManager.Instance.taskManager.ChallengeEvent(9);
		GameManager.Instance.taskManager.AchievementEvent(6,1);
		uiGetMint.SetActive(false);
		// Adding 0.5 before the cast rounds to the nearest whole number. For example, MintMul 1.26
		// gives (int)(12.6 + 0.5) = 13.
		var value = (int)(10 * GameManager.Instance.dataManager.mulDict[MulType.MintMul] + 0.5f);
		Debug.Log(value);
		GameManager.Instance.dataManager.AddMint(value);
		// Restarts the cycle at stage 0 with all stage images faded out.
		SetStatus(0);
		Umeng.Analytics.Event("mint", "mint_get");
	}
	
	

	/// <summary>
	/// 招财喵加速生长，生长速度x2
	/// </summary>
	public void SpeedUp()
	{
		// Speeding up stops at the harvest stage, so it can never go past 3.
		if (status >= 3)
		{
			return;
		}
		GameManager.Instance.taskManager.AchievementEvent(7, 1);
		GameManager.Instance.taskManager.ChallengeEvent(5);
		status += 1;
		SetStatus(status);
		Umeng.Analytics.Event("mint", "mint_speed_up");
	}

	/// <summary>
	/// 打开手机薄荷详情
	/// </summary>
	/// <param name="eventData"></param>
	public void OnPointerClick(PointerEventData eventData)
	{
		Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelMintPot"],
			GameObject.Find("CanvasUI").transform);
	}


	
	private void Equip(int id)
	{
		// Skins without a bonus entry leave the multipliers unchanged.
		if (!mulTypeDict.ContainsKey(id))
			return;
		GameManager.Instance.dataManager.mulDict[mulTypeDict[id]] += mulValueDict[id];
		Debug.Log(mulTypeDict[id].ToString());
		Debug.Log(GameManager.Instance.dataManager.mulDict[mulTypeDict[id]]);

	}

	private void Unequip(int id)
	{
		if (!mulTypeDict.ContainsKey(id))
			return;
		GameManager.Instance.dataManager.mulDict[mulTypeDict[id]] -= mulValueDict[id];
	}
}
