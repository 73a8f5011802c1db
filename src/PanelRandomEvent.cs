/*
 * Picks one random event from the RandomEvent JSON array and slides the dialog in with a two-step
 * tween sequence. It shows either two choice buttons or a single Button_3, depending on whether
 * both choice labels are empty. Option 1 or 2 draws one of that option's two outcome strings,
 * splits it on '#' and passes the parts with the dialog text to NPCEventHandler. Any other option
 * plays the sequence backwards; once rewound, it sets the game status to Rent and destroys the
 * panel. Auto-kill is off so the sequence survives its forward play for reuse in reverse.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class PanelRandomEvent : MonoBehaviour
{
    private Text dialogText;
    private Text button_1;
    private Text button_2;
    private Transform page;
    private GameObject button_3;

    private JsonData jd;
    private JsonData curEventJd;

    private Sequence sequence;

    private void Awake()
    {
        page = transform.Find("Image/Mask/ImagePage");

        dialogText = page.Find("Text").GetComponent<Text>();
        button_1 = page.Find("Button_1/Text").GetComponent<Text>();
        button_2 = page.Find("Button_2/Text").GetComponent<Text>();
        button_3 = transform.Find("Image/Button_3").gameObject;

        TextAsset textAsset = GameManager.Instance.resManager.GetTextAsset("RandomEvent");
        jd = JsonMapper.ToObject(textAsset.text);

        // Created empty and paused; Start appends the tweens, and ButtonOnClick later plays the
        // same sequence in reverse as the exit animation.
        sequence = DOTween.Sequence().SetAutoKill(false).Pause();
    }

    private void Start()
    {
        sequence.Append(transform.Find("Image").GetComponent<RectTransform>().DOAnchorPos(Vector3.zero, 0.5f).SetEase(Ease.OutBack));
        sequence.Append(page.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-15f, -110f), 0.5f));
        sequence.Play();

        // The int upper bound is exclusive, so any index from 0 to Count - 1 can be picked.
        int rand = Random.Range(0, jd.Count);
        curEventJd = jd[rand];

        dialogText.text = curEventJd["dialog"].ToString();
        button_1.text = curEventJd["button_1"].ToString();
        button_2.text = curEventJd["button_2"].ToString();

        // Both labels empty means the event offers no choice, so only Button_3 is shown.
        if (string.IsNullOrEmpty(button_1.text) && string.IsNullOrEmpty(button_2.text))
        {
            button_3.SetActive(true);
            button_1.transform.parent.gameObject.SetActive(false);
            button_2.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            button_3.SetActive(false);
            button_1.transform.parent.gameObject.SetActive(true);
            button_2.transform.parent.gameObject.SetActive(true);
        }
    }

    public void ButtonOnClick(int type)
    {
        // After a choice only Button_3 remains visible.
        button_1.transform.parent.gameObject.SetActive(false);
        button_2.transform.parent.gameObject.SetActive(false);

        button_3.gameObject.SetActive(true);

        string[] strs;
        if (type == 1)
        {
            // Range(1, 3) yields 1 or 2, so option 1 reads event_1 or event_2; option 2 likewise
            // reads event_3 or event_4.
            int rand = Random.Range(1, 3);
            strs = curEventJd["event_" + rand].ToString().Split('#');
        }
        else if (type == 2)
        {
            int rand = Random.Range(3, 5);
            strs = curEventJd["event_" + rand].ToString().Split('#');
        }
        else
        {
            button_3.GetComponent<Button>().interactable = false;
            // OnRewind fires when backward playback reaches the start, after the panel has slid
            // out. The button is disabled first so a repeated click cannot queue another rewind.
            sequence.OnRewind(delegate
            {
                GameManager.Instance.SetGameStatus(GameStatus.Rent);
                Destroy(gameObject);
            }).PlayBackwards();
            return;
        }

        if (string.IsNullOrEmpty(strs[0]))
        {
            sequence.OnRewind(delegate
            {
                GameManager.Instance.SetGameStatus(GameStatus.Rent);
                Destroy(gameObject);
            }).PlayBackwards();
        }

        NPCEventHandler handler = new NPCEventHandler();
        handler.EventHandler(strs, dialogText);
    }
}
