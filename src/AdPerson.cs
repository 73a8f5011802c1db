/*
 * A story NPC that loads the "AdPerson" entry from the Story text asset and splits dialog_1 on '#'
 * into dialog lines. When it leaves, it runs the optional event string, hides the patience image,
 * and drops off the bottom of the screen before destroying itself.
 */
using LitJson;
using DG.Tweening;
using UnityEngine;

public class AdPerson : StoryNPC
{
    protected override void GetDialog()
    {
        textName.transform.parent.gameObject.SetActive(false);
        var ta = GameManager.Instance.resManager.GetTextAsset("Story");
        jd = JsonMapper.ToObject(ta.text);
        jd = jd["AdPerson"];
        dialogInfo = jd["dialog_1"].ToString().Split('#');
        ShowNPCDialog();
    }

    protected override void Leave()
    {
        dialogText.EndDialog();

        // The event is optional; an entry without it skips the handler.
        if (jd.ContainsKey("event"))
        {
            NPCEventHandler handler = new NPCEventHandler();
            handler.EventHandler(jd["event"].ToString());
        }
        GameManager.Instance.uiManager.imagePatience.Hide();

        GetComponent<RectTransform>().DOAnchorPosY(-Screen.height, 1).SetEase(Ease.InOutBack).OnComplete(delegate
        {
            Destroy();
        });
    }
}
