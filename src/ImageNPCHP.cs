/*
 * Displays the enemy battle's health and remaining time. It pops in on the first
 * NPCBattleInfoChanged event and shrinks away on BattleEnd. Each info event updates the text, the
 * slider and the fill colour for the current health fraction.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ImageNPCHP : MonoBehaviour
{
	public Sprite[] hpColorSprites;
	private Text textHP;
	private Text textTime;
	private Image imageHPFill;
	private Tweener onShowAnim;
	private Slider hpSlider;
	private bool isShow=false;

	private void Awake()
	{
		hpSlider = GetComponent<Slider>();
		imageHPFill = transform.Find("ImageHPBG/ImageHP/ImageFill").GetComponent<Image>();
		textHP = transform.Find("ImageHPBG/ImageHP/TextHP").GetComponent<Text>();
		textTime = transform.Find("ImageTime/TextTime").GetComponent<Text>();
		// Built once, paused and with auto-kill off, so the same scale-up tween can be restarted
		// and played backwards in every battle.
		onShowAnim = transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutBack).Pause().SetAutoKill(false);
		EventCenter.AddListener<int,int,float>(EventType.NPCBattleInfoChanged,OnNPCLifeChanged);
		EventCenter.AddListener(EventType.BattleEnd,Hide);
	}

	private void OnNPCLifeChanged(int hp,int maxHP,float time)
	{
		// isShow makes only the first update of a battle play the pop-in.
		if (!isShow)
		{
			isShow = true;
			onShowAnim.Restart();
		}
		textHP.text = hp+"/"+maxHP;
		textTime.text = GetTime(time);
		// Cast to float so that 45/100 gives 0.45 and not 0.
		var val = (float) hp / maxHP;
		hpSlider.value = val;
		// Sprite 2 at 30% or below, sprite 1 up to 50%, otherwise sprite 0: 30/100 uses 2, 45/100
		// uses 1, 60/100 uses 0.
		if (val <= 0.3f)
		{
			imageHPFill.sprite = hpColorSprites[2];
		}
		else if (val <= 0.5f)
		{
			imageHPFill.sprite = hpColorSprites[1];
		}
		else
		{
			imageHPFill.sprite = hpColorSprites[0];
		}
	}

	private void Hide()
	{
		// isShow is cleared only after the reverse playback reaches the start, so the next
		// battle's first update plays the pop-in again.
		onShowAnim.OnRewind(() => isShow = false).PlayBackwards();
	}

	private string GetTime(float time)
	{
		// For 125.7 s, minute is 2 and second is floor(5.7) = 5, giving "02:05".
		float minute = Mathf.FloorToInt(time / 60);
		float second = Mathf.FloorToInt(time - minute * 60);
		return minute.ToString("00") + ":" + second.ToString("00");
	}
}
