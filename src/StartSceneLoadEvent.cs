/*
 * Preloads the Game scene at Start with activation held back, broadcasts LoadSceneIsDone once, and
 * switches scenes only when an EnterGameScene event arrives.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartSceneLoadEvent : MonoBehaviour{
    AsyncOperation async;
    void Awake(){
    }
    void Start(){
        EventCenter.AddListener(EventType.EnterGameScene, EnterGameScene);
        async = SceneManager.LoadSceneAsync("Game");
        async.allowSceneActivation = false;
    }

    void EnterGameScene(){
        Debug.Log("Enter!!!");
        async.allowSceneActivation = true;
    }

    private bool isDone = false;

    void FixedUpdate(){
        // While activation is blocked, Unity stops progress at 0.9; the isDone flag makes sure the
        // broadcast fires only once.
        if(!isDone && async.progress >= 0.9f){
            isDone = true;
            EventCenter.Broadcast(EventType.LoadSceneIsDone);
        }
    }

    void OnDestroy(){
        EventCenter.RemoveListener(EventType.EnterGameScene, EnterGameScene);
    }
}
