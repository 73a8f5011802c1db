/*
 * Fades an advice image in and out, then loads the Game scene in the background with activation
 * held back. It broadcasts LoadSceneIsDone when the load is ready and switches scenes only after
 * EnterGameScene is broadcast.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

public class LoadingSceneManager : MonoBehaviour
{
    public GameObject loadingPanel;
    public GameObject startPanel;
    public GameObject panel;

    public Image advice;
    private AsyncOperation async;

    private bool isDone = false;

    private void Awake()
    {
        EventCenter.AddListener(EventType.ShowStartPanel, ShowStartPanel);
        EventCenter.AddListener(EventType.EnterGameScene, EnterGameScene);
    }

    private void Start()
    {
        Sequence s = DOTween.Sequence();
        s.Append(advice.DOFade(1f,2f));
        s.Append(advice.DOFade(0,2f));
        s.AppendCallback(() =>
        {
            advice.gameObject.SetActive(false);
            // Holding activation keeps the loaded scene inactive until EnterGameScene.
            async  = SceneManager.LoadSceneAsync("Game");
            async.allowSceneActivation = false;
        });
    }

    private void ShowStartPanel()
    {
        loadingPanel.SetActive(false);
        startPanel.SetActive(true);
        panel.SetActive(true);
    }

    private void EnterGameScene()
    {
        async.allowSceneActivation = true;
    }

    private void FixedUpdate()
    {
        // With activation disabled, Unity stops progress at 0.9, so that value marks a finished
        // load; isDone makes the broadcast fire once.
        if (async != null && !isDone && async.progress >= 0.9f)
        {
            isDone = true;
            EventCenter.Broadcast(EventType.LoadSceneIsDone);
        }
    }
}
