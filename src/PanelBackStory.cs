/*
 * Plays an intro video while pausing background music and stopping the first particle system found
 * under Canvas, and waits for input to enter the game scene. While enabled, the panel listens for
 * LoadSceneIsDone, which replaces the description text. The first key press or click after
 * enabling hooks GameManager.OnGameLoaded onto sceneLoaded and broadcasts EnterGameScene.
 */
using DG.Tweening;
using Umeng;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelBackStory : MonoBehaviour
{
    private bool onLoad;
    /// <summary>
    /// Keeps Update's hook and broadcast to one run per enable; OnEnable resets it.
    /// </summary>
    private bool isEnter;

    public Text DescText;

    private void OnEnable()
    {
        GameObject.Find("Canvas").transform.GetComponentInChildren<ParticleSystem>().Stop();
        this.GetComponent<UnityEngine.Video.VideoPlayer>().Play();
        transform.Find("TextContinue").gameObject.SetActive(true);
        // Fades the prompt to full alpha over one second and back, looping forever (-1) in yoyo
        // mode.
        transform.Find("TextContinue").GetComponent<Text>().DOFade(1, 1).SetLoops(-1, LoopType.Yoyo);
        GameManager.Instance.audioManager.PauseBGM();
        onLoad = false;
        isEnter = false;
        // Paired with the removal in OnDisable, so re-enabling the panel does not stack a second
        // IsDone subscription.
        EventCenter.AddListener(EventType.LoadSceneIsDone, IsDone);
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener(EventType.LoadSceneIsDone, IsDone);
    }

    private void IsDone()
    {
        onLoad = true;
        DescText.text = "点击屏幕跳过";
    }

    private void Update()
    {
        Debug.Log("Click!");
        if (Input.anyKeyDown && !isEnter)
        {
            Debug.Log("Enter");
            // Each += adds one more call on every sceneLoaded, so the isEnter guard matters.
            SceneManager.sceneLoaded += GameManager.Instance.OnGameLoaded;
            EventCenter.Broadcast(EventType.EnterGameScene);
            isEnter = true;
        }
    }
}
