/*
 * Manages one piece of litter on screen. On enable it takes a random sprite and fades in, then
 * joins GameManager.garbageList and becomes clickable. Clean removes it from that list, counts
 * achievement 27 and may fly a coin to the coin counter worth 5 coins. It then fades out and puts
 * itself into PanelGarbage.garbagePool, ready to be enabled again.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ImageGarbage : MonoBehaviour, IPointerClickHandler
{
	public Sprite[] sprites;
	private int spritesCount;

	private void Awake()
	{
		spritesCount = sprites.Length;
	}

	private void OnEnable()
	{
		transform.Find("ImageSmoke").gameObject.SetActive(false);
		// The integer Random.Range excludes the maximum, so i is always a valid sprite index.
		var i = Random.Range(0, spritesCount);
		GetComponent<Image>().sprite = sprites[i];
		// Fading from the alpha left by the last Clean back to full; until the fade finishes the
		// litter is neither listed nor clickable.
		GetComponent<Image>().DOFade(1, 1f).OnComplete(() =>
		{
			GameManager.Instance.garbageList.Add(this);
			GetComponent<Image>().raycastTarget = true;
		});
	}

	public void Clean(int luckValue)
	{
		// Disabled first so the fading litter can't be cleaned twice.
		GetComponent<Image>().raycastTarget = false;
		GameManager.Instance.garbageList.Remove(this);
		GameManager.Instance.taskManager.AchievementEvent(27, 1);
		// The roll is 0–99, so luckValue 5 drops a coin 5% of the time; 0 never drops one and 100
		// always does.
		if(Random.Range(0, 100) < luckValue)
		{
			GameManager.Instance.audioManager.PlayEffect(GameManager.Instance.audioManager.audioDict["EffectPaperMoney"]);
			var go = Instantiate(GameManager.Instance.uiManager.uiPrefabs["ImageCoin"],
				GameObject.Find("CanvasUI").transform.Find("PanelTopUI/ImagePlayerCoins/Image"));
			go.transform.position = transform.position;
			Sequence seq = DOTween.Sequence();
			var trans = go.transform;
			// The sequence lifts the coin 50 units in 0.2 s and then bounces it back to its
			// starting height over 0.8 s. The X tween runs outside the sequence, drifting 70 units
			// to the right over 1 s at the same time.
			seq.Append(trans.DOLocalMoveY(trans.localPosition.y + 50f, .2f).SetEase(Ease.OutSine));
			trans.DOLocalMoveX(trans.localPosition.x + 70f, 1f).SetEase(Ease.OutSine);
			seq.Append(trans.DOLocalMoveY(trans.localPosition.y, .8f).SetEase(Ease.OutBounce));
			// The coin is parented to the counter's image, so local zero is the counter itself;
			// the 5 coins are added only on arrival.
			seq.Append(trans.DOLocalMove(Vector3.zero, .5f).OnComplete(() =>
			{
				GameManager.Instance.dataManager.AddCoins(5);
				Destroy(go);
			}));
		}

		transform.Find("ImageSmoke").gameObject.SetActive(true);
		GetComponent<Image>().DOFade(0, 1f).OnComplete(() =>
		{
			// Pooled and deactivated only after the fade, so reuse goes through OnEnable again.
			PanelGarbage.garbagePool.Add(this.gameObject);
			this.gameObject.SetActive(false);
		});
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// A tap cleans with luck 5.
		Clean(5);
	}
}
