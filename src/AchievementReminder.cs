/*
 * Shows a panel announcing each finished achievement. It listens for the Achieve event and ignores
 * any name it has already shown. New entries go into two parallel queues, one for names and one
 * for icons. A single coroutine then plays them two seconds apart, so bursts of events appear one
 * by one.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementReminder : MonoBehaviour
{
    private IEnumerator showReminder;
    private Queue<string> reminderQueue;
    private Queue<Sprite> reminderIconQueue;

    public Image imageIcon;
    public Text textName;
    Sequence showSequence;
    /// <summary>
    /// This set is never cleared here, so each name is announced at most once while the component
    /// exists.
    /// </summary>
    HashSet<string> remindedSet;

    private void Awake()
    {
        reminderQueue = new Queue<string>();
        reminderIconQueue = new Queue<Sprite>();
        remindedSet = new HashSet<string>();

        EventCenter.AddListener<Sprite, string>(EventType.Achieve, AddAchieve); 
        RectTransform rect = GetComponent<RectTransform>();
        float height = rect.rect.height;
        // SetAutoKill(false) keeps the sequence alive so that Restart can replay it for every
        // reminder. It slides in over 0.5 s, waits 1 s, and slides out over 0.5 s, for 2 s in
        // total. That matches the coroutine's wait.
        showSequence = DOTween.Sequence().SetAutoKill(false).Pause();
        showSequence.Append(rect.DOAnchorPosY(-height, 0.5f));
        showSequence.Append(rect.DOAnchorPosY(0, 0.5f).SetDelay(1f));
    }

    private void AddAchieve(Sprite sprite,string name)
    {
        if (remindedSet.Contains(name))
            return;
        else
            remindedSet.Add(name);
        reminderQueue.Enqueue(name);
        reminderIconQueue.Enqueue(sprite);
        // A null value means no coroutine is running; IEShowReminder sets it back to null once the
        // queues are empty.
        if(showReminder == null)
        {
            showReminder = (IEShowReminder());
            StartCoroutine(showReminder);
        }
    }

    IEnumerator IEShowReminder()
    {
        WaitForSeconds wait = new WaitForSeconds(2);
        while (reminderQueue.Count > 0)
        {
            string showName = reminderQueue.Dequeue();
            Sprite showSprite = reminderIconQueue.Dequeue();
            ShowReminder(showSprite, showName);
            yield return wait;
        }
        showReminder = null;
    }

    private void ShowReminder(Sprite sprite,string name)
    {
        // Moving the panel to the last sibling draws it above the other UI elements.
        transform.SetAsLastSibling();
        textName.text = "\"" + name + "\"已完成";
        imageIcon.sprite = sprite;
        showSequence.Restart();
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener<Sprite, string>(EventType.Achieve, AddAchieve);
        showSequence.Kill();
    }
}
