/*
 * Typewriter dialog box. ShowDialog sizes and fills up to textButtons.Length choice buttons, then
 * starts a coroutine that types the text page by page, with '|' separating pages. Each non-final
 * page waits for a mouse press while a triangle blinks, and sentence-ending marks add a short
 * pause. TalkStart and TalkEnd broadcasts bracket each stretch of typing. After the last page the
 * buttons appear and the tutorial advances if active; a dialog without buttons reports choice 0
 * after a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class TextDialog : MonoBehaviour
{
    private IEnumerator dialogCoroutine;

    public Text[] textButtons;
    private Image imageTriangle;
    private Tweener triangleAnimation;

    public Color defaultButtonColor;
    public Color specialButtonColor;

    private void Awake()
    {
        imageTriangle = transform.parent.Find("ImageTriangle").GetComponent<Image>();
        // Infinite yoyo fade kept paused; it is restarted while waiting for a click between pages
        // and paused again afterwards.
        triangleAnimation = imageTriangle.DOFade(1, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo).Pause();
    }

    private void OnEnable()
    {
        imageTriangle.color = new Vector4(1, 1, 1, 0);
    }

    public void ShowDialog(string text, string[] buttonInfo, List<bool> isButtonSpecial)
    {
        foreach(Text t in textButtons)
        {
            t.transform.parent.gameObject.SetActive(false);
        }
        // Stops a dialog still being typed so two coroutines never append to the same text.
        if (dialogCoroutine != null)
            StopCoroutine(dialogCoroutine);

        int buttonCount = 0;
        // The grandparent is the whole dialog box, the same object EndDialog hides.
        transform.parent.parent.gameObject.SetActive(true);
        if (buttonInfo == null || buttonInfo.Length == 0)
        {
            dialogCoroutine = ShowDialog(text, buttonCount);
            StartCoroutine(dialogCoroutine);
            return;
        }

        List<float> lenList = new List<float>();

        foreach (string s in buttonInfo)
        {
            // Each button width is its measured length times 22.5 plus 50: "OK" measures 2, giving
            // 95.
            lenList.Add(GetByteLenght(s) * 22.5f + 50);
        }

        // 将lenlist从大到小排序，将最大的值赋给maxLen
        lenList.Sort(delegate (float x, float y)
        {
            return -x.CompareTo(y);
        });
        // All shown buttons get the widest width so they line up; entries beyond
        // textButtons.Length still count toward this maximum but get no button.
        float maxLen = lenList[0];

        for (int i = 0; i < textButtons.Length; i++)
        {
            if (i >= buttonInfo.Length)
            {
                textButtons[i].transform.parent.gameObject.SetActive(false);
                continue;
            }
            textButtons[i].text = buttonInfo[i];
            buttonCount++;
            textButtons[i].transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(maxLen, 100);
        }

        dialogCoroutine = ShowDialog(text, buttonCount);
        StartCoroutine(dialogCoroutine);
    }

    private IEnumerator ShowDialog(string dialog, int buttonCount)
    {
        GetComponent<Text>().text = "";
        EventCenter.Broadcast(EventType.TalkStart);
        string[] pages = dialog.Split('|');
        Debug.Log(pages[0]);

        for(int j = 0; j<pages.Length;j++)
        {
            // Height adds 50 per started line of 34 length units on top of 220, using integer
            // division: a page measuring 70 gives 69 / 34 = 2, so 2 * 50 + 220 = 320.
            transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, (GetByteLenght(pages[j]) - 1) / 34 * 50 + 200 + 20);
        Debug.Log(GetByteLenght(dialog));
        for (int i = 0; i < pages[j].Length; i++)
        {
            char ch = pages[j][i];
            if (ch == ' ')
            {
                // Spaces are typed as non-breaking spaces, so UI Text does not treat them as
                // line-break points.
                ch = '\u00a0';
            }
            GetComponent<Text>().text += ch;
            // At the end of any page but the last, typing waits for the mouse button, then clears
            // the box and breaks out to type the next page.
            if (i == pages[j].Length - 1 && j < pages.Length - 1)
            {
                triangleAnimation.Restart();
                EventCenter.Broadcast(EventType.TalkEnd);
                yield return new WaitUntil(() => Input.GetMouseButton(0));
                EventCenter.Broadcast(EventType.TalkStart);
                triangleAnimation.Pause();
                imageTriangle.color = new Vector4(1, 1, 1, 0);
                    Clear();
                    break;
            }
            else if(ch == '。' || ch == '.' || ch == '！' || ch == '!' || ch == '？' || ch == '?'){
                EventCenter.Broadcast(EventType.TalkEnd);
                yield return new WaitForSeconds(0.5f);
                EventCenter.Broadcast(EventType.TalkStart);
            }
            // Only the final page reaches here, because earlier pages break out above. An empty
            // last page types nothing, so buttons never appear and TalkEnd is not sent.
            if (i == pages[j].Length - 1)
            {
                for (int k = 0; k < buttonCount; k++)
                {
                    textButtons[k].transform.parent.gameObject.SetActive(true);
                }
                EventCenter.Broadcast(EventType.TalkEnd);

                // 如果是新手引导中
                if (GameManager.Instance.guideManager.guideStatus == 0)
                {
                    GameManager.Instance.guideManager.Highlight(textButtons[0].transform.parent);
                    GameManager.Instance.guideManager.ShowFinger(textButtons[0].transform);
                    // Incrementing the guide status means later dialogs skip this block unless the
                    // status returns to 0.
                    GameManager.Instance.guideManager.guideStatus++;
                }
                if (buttonCount <= 0)
                {
                    yield return new WaitForSeconds(1f);
                    // With no buttons nothing else ends the dialog, so choice 0 is reported
                    // automatically.
                    EventCenter.Broadcast<int>(EventType.DialogButtonClick, 0);
                }
                yield break;
            }
            yield return new WaitForSeconds(0.035f);
        }

        }
    }

    public void EndDialog()
    {
        transform.parent.parent.gameObject.SetActive(false);
    }

    public void Clear()
    {
        GetComponent<Text>().text = "";
    }

    public int GetByteLenght(string str)
    {
        // The string is UTF-16 little-endian: each character's low byte counts 1 and a non-zero
        // high byte counts one more. So "ab果" measures 1 + 1 + 2 = 4; ASCII and Latin-1 count 1,
        // most CJK characters 2.
        byte[] byte_len = System.Text.Encoding.Unicode.GetBytes(str);
        int len = 0;
        for (int i = 0; i < byte_len.GetLength(0); i++)
        {
            if (i % 2 == 0)
            {
                len++;
            }
            else
            {
                if (byte_len[i] > 0)
                    len++;
            }
        }
        return len;
    }
}
