/*
 * Tracks one active daily challenge and several staged achievement series, and saves their
 * progress through dataManager. The constructor reads the saved challenge state and parses the
 * "Achievement" object of the TaskDescription text asset, so resources must already be loaded. It
 * then builds target and reward tables keyed "id_stage" and subscribes ChallengeEvent. Progress
 * events raise counters and turn on the task button hint. The reward methods pay coins (double
 * after a rewarded ad), move on to a new challenge or the next stage, and save.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TaskManager{
    //今日挑战的记录
    public int curChallengeID;
    /// <summary>
    /// Counts toward challengeTarget[curChallengeID]; ChallengeEvent caps it at the target, and
    /// claiming a reward resets it to 0.
    /// </summary>
    public int curChallengeProcess;
    //挑战的目标
    public Dictionary<int, int> challengeTarget;
    //挑战对应的奖品
    public Dictionary<int, int> challengeReward;
    //成就的目标
    public Dictionary<string, int> achievementTarget;
    //成就对应的奖品
    public Dictionary<string, int> achievementReward;
    //成就系列的领取进度
    public Dictionary<int, int> achievementStatus;
    //成就系列的累积进度
    public Dictionary<int, int> achievementProcess;
    //成就的详细数据
    public IDictionary achievementJd;
    //成就系列的数量
    public int achievementNum;

    public TaskManager(){
        //读取存档
        curChallengeID = GameManager.Instance.dataManager.GetInt("curChallengeID", 0);
        curChallengeProcess = GameManager.Instance.dataManager.GetInt("curChallengeProcess", 0);

        // GetTextAsset returns null if the asset is missing or not yet loaded, and reading .text
        // would then throw.
        var textAsset = GameManager.Instance.resManager.GetTextAsset("TaskDescription");
        var jsonData = JsonMapper.ToObject(textAsset.text);
        achievementJd = jsonData["Achievement"];
        achievementNum = achievementJd.Count;

        InitDicts();

        EventCenter.AddListener<int>(EventType.ChallengeEvent, ChallengeEvent);
    }

    private void InitDicts(){
        //每日挑战的时间
        challengeTarget = new Dictionary<int, int>() { { 0, 15 }, { 1, 15 }, { 2, 2 }, { 3, 1 }, { 4, 5 }, { 5, 3 }, { 6, 20 }, { 7, 3 }, { 8, 3 }, { 9, 5 }, { 10, 20 }, { 11, 5 } };
        challengeReward = new Dictionary<int, int>() { { 0, 15 }, { 1, 10 }, { 2, 15 }, { 3, 12 }, { 4, 10 }, { 5, 25 }, { 6, 20 }, { 7, 20 }, { 8, 20 }, { 9, 15 }, { 10, 20 }, { 11, 25 } };
        
        //初始化Dict
        achievementTarget = new Dictionary<string, int>();
        achievementReward = new Dictionary<string, int>();
        achievementStatus = new Dictionary<int, int>();
        achievementProcess = new Dictionary<int, int>();
        foreach (string index in achievementJd.Keys){
            int id = int.Parse(index);

            var jd = achievementJd[index] as JsonData;
            // Reads Tar_0, Tar_1, … until a Tar_i key is missing. A series with Tar_0 and
            // Tar_1 gives keys "3_0" and "3_1" for id 3. Each stage also needs a matching R_i
            // entry.
            for(int i = 0; i >= 0; i++){
                if(!jd.ContainsKey("Tar_" + i)){
                    break;
                }
                achievementTarget.Add(id + "_" + i, int.Parse(jd["Tar_" + i].ToString()));
                achievementReward.Add(id + "_" + i, int.Parse(jd["R_" + i].ToString()));

            }

            // A series with no saved data starts at stage 0 with a total of 0.
            achievementStatus.Add(id, GameManager.Instance.dataManager.GetInt("achievementStatus_" + id, 0));

            achievementProcess.Add(id, GameManager.Instance.dataManager.GetInt("achievementProcess_" + id, 0));
        }
    }

    //完成挑战事件
    public void ChallengeEvent(int id){
        //如果id对应当前挑战
        if(id == curChallengeID){
            //如果当前进度未达到目标，则进度加1
            if(curChallengeProcess < challengeTarget[id]){
                curChallengeProcess++;
            }
        }

        // This check runs even when the id didn't match, so any challenge event lights the hint
        // again while the current challenge is complete.
        if(curChallengeProcess == challengeTarget[curChallengeID]){
            GameObject.Find("CanvasGamePlay").transform.Find("PanelMain/FrontDesk/ButtonTask/ImageHint").gameObject.SetActive(true);
        }


        SaveChallengeData();
    }

    //达成成就事件
    public void AchievementEvent(int id, int num){
        // The id must be a series from the JSON, because the loop below reads
        // achievementStatus[id] without a check.
        if(achievementProcess.ContainsKey(id)){
            achievementProcess[id] += num;
        }

        // Starts at the first unclaimed stage and broadcasts an Achieve popup for each stage whose
        // threshold the total meets, stopping at the first unmet one. With targets 10/50, a total
        // of 60 and status 0, stages 0 and 1 both pop up. Status is not advanced here, so these
        // stages pop up again on later events until they are claimed.
        for(int stage = achievementStatus[id]; achievementTarget.ContainsKey(id + "_" + stage); stage++){
            //如果玩家成就完成度大于当前目标，则弹窗
            if(achievementProcess[id] >= achievementTarget[id + "_" + stage]){
                var jd = achievementJd[id.ToString()] as JsonData;
                EventCenter.Broadcast(EventType.Achieve,
                    GameManager.Instance.resManager.GetSprite("AchievementIcon", id + ""),
                    jd["T_" + stage].ToString());
                GameObject.Find("CanvasGamePlay").transform.Find("PanelMain/FrontDesk/ButtonTask/ImageHint").gameObject.SetActive(true);
            }

            else{
                break;
            }
        }

        SaveAchievementData();
    }

    //领取完成挑战的奖励
    public void GetChallengeReward(bool isDouble){
        // Does nothing until the current challenge is complete.
        if(curChallengeProcess < challengeTarget[curChallengeID]){
            return;
        }

        if(isDouble){
            //放广告
            GameManager.Instance.adManager.ShowReward(() => {
                GameManager.Instance.dataManager.AddCoins(challengeReward[curChallengeID] * 2);

                //随机挑一个挑战
                curChallengeID = UnityEngine.Random.Range(0, challengeTarget.Count);
                curChallengeProcess = 0;

                SaveChallengeData();
                Umeng.Analytics.Event("book_page", "book_page_challenge_double");
            });

            
        }

        else{
            GameManager.Instance.dataManager.AddCoins(challengeReward[curChallengeID]);
            //随机挑一个挑战
            curChallengeID = UnityEngine.Random.Range(0, challengeTarget.Count);
            curChallengeProcess = 0;
            SaveChallengeData();
            //友盟打点

            Umeng.Analytics.Event("book_page", "book_page_challenge_get");
        }
    }

    //领取成就的奖励
    public void GetAchievementReward(int id, bool isDouble){
        if(achievementProcess.ContainsKey(id)){
            // Pays only the current stage, one stage per call. With status 1, it pays "id_1" and
            // moves status to 2. The call must only be made while a next stage exists, because a
            // missing "id_stage" key throws.
            if(achievementProcess[id] >= achievementTarget[id + "_" + achievementStatus[id]]){
                if(isDouble){
                    GameManager.Instance.dataManager.AddCoins(achievementReward[id + "_" + achievementStatus[id]] * 2);
                    achievementStatus[id]++;
                    SaveAchievementData();
                    Umeng.Analytics.Event("book_page", "book_page_achievement_double");
                }

                else{
                    GameManager.Instance.dataManager.AddCoins(achievementReward[id + "_" + achievementStatus[id]]);
                    achievementStatus[id]++;
                    SaveAchievementData();
                    //友盟打点
                    Umeng.Analytics.Event("book_page", "book_page_achievement_get");
                }
            }
        }
    }


    private void SaveChallengeData(){
        GameManager.Instance.dataManager.SetInt("curChallengeID", curChallengeID);
        GameManager.Instance.dataManager.SetInt("curChallengeProcess", curChallengeProcess);
    }

    private void SaveAchievementData(){
        // Writes every series on each call, not just the one that changed.
        foreach(var index in achievementProcess.Keys){
            GameManager.Instance.dataManager.SetInt("achievementStatus_" + index, achievementStatus[index]);
            GameManager.Instance.dataManager.SetInt("achievementProcess_" + index, achievementProcess[index]);
        }
    }
}
