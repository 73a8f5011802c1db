/*
 * A story NPC whose lines come from the ManagerFine section of the Story JSON text asset. When it
 * leaves, it fires that section's event if one exists and slides off-screen. After the slide it
 * adds 20 to curLost, unhooks its four listeners, re-applies the current game status and destroys
 * itself.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;

public class ManagerFine : StoryNPC
{
	protected override void GetDialog()
	{
		textName.transform.parent.gameObject.SetActive(false);
		var file = GameManager.Instance.resManager.GetTextAsset("Story");
		jd = JsonMapper.ToObject(file.text);
		jd = jd["ManagerFine"];
		// The lines are stored as one string split on '#'. Empty pieces, such as from "##" or a
		// trailing '#', are dropped.
		dialogInfo = jd["dialog_1"].ToString().Split(new[] {'#'}, System.StringSplitOptions.RemoveEmptyEntries);
		ShowNPCDialog();
	}

	protected override void Leave()
	{
		dialogText.EndDialog();
		if (jd.ContainsKey("event"))
		{
			NPCEventHandler npcEvent = new NPCEventHandler();
			npcEvent.EventHandler(jd["event"].ToString());
		}

		GameManager.Instance.uiManager.imagePatience.Hide();
		
		// Destroy runs only once the one-second slide ends, so the listeners stay attached while
		// the slide plays.
		GetComponent<RectTransform>().DOAnchorPosY(-Screen.height, 1f)
			.SetEase(Ease.InOutBack).OnComplete(()=> 
			{
				Destroy();
			});
	}

	protected override void Destroy()
	{
		GameManager.Instance.curLost += 20;
		textName.transform.parent.gameObject.SetActive(false);
		EventCenter.RemoveListener<int>(EventType.DialogButtonClick, ButtonDialogOnClick);
		EventCenter.RemoveListener<System.Collections.Generic.List<System.Collections.Generic.List<int>>>(
			EventType.GiveJuiceToNPC, Comment);
		EventCenter.RemoveListener(EventType.TalkEnd,EndTalkAnimation);
		EventCenter.RemoveListener(EventType.TalkStart, StartTalkAnimation);
		// Passes in the status the game already has, so the status is applied again rather than
		// changed.
		GameManager.Instance.SetGameStatus(GameManager.Instance.gameStatus);
		Destroy(gameObject);

	}
}
