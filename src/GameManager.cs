/*
 * Runs the game's day cycle from one object that survives scene loads. Once resources are loaded
 * it builds the data, audio, NPC, task and ad managers. SetGameStatus then moves each day through
 * stages such as Menu, News, RandomEvent, Rent, AdPerson, StoryNPC, Open, MakeJuice, Complete and
 * DayEnd. When a stage does not apply that day, SetGameStatus calls itself for the next one.
 * Update advances the in-game clock while the shop is open and closes it at a time scaled by
 * OpenTimeMul. Daily takings are summed at DayEnd and reset by ClearDailyData, and scene reloads
 * go through RestartToday and OnGameLoaded.
 */
using FenvaDex.Union;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using Newtonsoft.Json;
using Umeng;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    #region 数据成员

    /// <summary>
    /// Current stage. SetGameStatus writes it, and the Complete branch reads it to ignore a
    /// repeated Complete request.
    /// </summary>
    public GameStatus gameStatus = GameStatus.Menu;
    private static GameManager _instance;

    public ResManager resManager;
    public DataManager dataManager;
    public UIManager uiManager;
    public AudioManager audioManager;
    public NPCManager npcManager;
    public TaskManager taskManager;
    public GuideManager guideManager;
    public ADManager adManager;

    public GameObject NPCPrefab;

    /// <summary>
    /// In-game clock, reset to 540 at the start of each day. Update adds three units per real
    /// second while the shop is open.
    /// </summary>
    public float gameTime;
    /// <summary>
    /// Set by Update when the clock reaches closing time. After that the Open stage goes to DayEnd
    /// instead of spawning another customer.
    /// </summary>
    public bool isClose;
    private bool startTimer;
    /// <summary>
    /// Limits the ManagerFine NPC to one appearance per day; ClearDailyData clears it.
    /// </summary>
    private bool isTodayManagerFine;
    /// <summary>
    /// Stops only the day clock in Update; the ad cooldown keeps counting while paused.
    /// </summary>
    private bool isPause;

    // 游戏属性
    public List<List<int>> curRecipeList = new List<List<int>>();
    public List<int> patienceList = new List<int>();
    public List<int> rateList = new List<int>();
    /// <summary>
    /// Not cleared daily: it is emptied only when the Start scene loads. Ten or more entries bring
    /// the ManagerFine NPC.
    /// </summary>
    public List<ImageGarbage> garbageList = new List<ImageGarbage>();

    // 当日收支
    public int lockGameDay;
    public int curSales;
    public int curTips;
    public int curRent;
    public int curLost;
    public int curCost;
    public int curProfit;
    public int customerCount;
    public int otherIncome;

    // 所有果汁的份数
    public int recipeJuiceNum;

    // 今日剧情npc数量
    public int todayStoryNPCNum;
    /// <summary>
    /// 1-based key into todayStoryJd for the next story entry to try; InitTodayStoryNPC sets it to
    /// 1.
    /// </summary>
    public int todayStoryNPCIndex;
    private JsonData todayStoryJd;
    public JsonData curStoryJd;

    // 今日日常npc
    private List<GameObject> todayNormalNPC;
    public List<JsonData> todayNormalJd;
    /// <summary>
    /// Characters already shown today. An entry with a condition is skipped if its character is in
    /// here; InitTodayStoryNPC rebuilds it.
    /// </summary>
    public HashSet<string> storyNPCHasCameSet;

    /// <summary>
    /// Start copies this into the Unity logger, so false silences Debug logging.
    /// </summary>
    public static bool TestMode = true;
    
    /// <summary>
    /// Full-screen ad gating: Update sets this once startTime passes coolingTime (120 s), and the
    /// Complete stage shows the ad and restarts the count.
    /// </summary>
    private bool isShowFullScreenAd;
    private float startTime;
    private float coolingTime=120f;
    

    #endregion

    #region 外部访问成员

    public static GameManager Instance
    {
        set => _instance = value;
        get => _instance;
    }

    private void Awake()
    {
        Singeton<UmengManager>.Instance.Init();
    }

    private void Update()
    {
        if (!isClose && startTimer && !isPause)
        {
            gameTime += Time.deltaTime * 3f;
            // Closing threshold. With OpenTimeMul 1 it is 540 + 480 = 1020, which takes 480 units,
            // or 160 real seconds at three units per second.
            if (gameTime >= 540f + 480f * dataManager.mulDict[MulType.OpenTimeMul])
            {
                isClose = true;
                audioManager.PlayEffect(audioManager.audioDict["EffectDayEnd"]);
            }
        }

        // Runs whatever the pause flag or stage, so the cooldown counts real time since the last
        // ad was shown.
        startTime += Time.deltaTime;
        if (startTime > coolingTime)
        {
            isShowFullScreenAd = true;
        }
    }

    private void Start()
    {
        Application.targetFrameRate = 60;
        Debug.unityLogger.logEnabled = TestMode;
        Input.multiTouchEnabled = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        lockGameDay = 100;
        // Only the first GameManager becomes the instance and survives scene loads; a later copy
        // destroys its GameObject.
        if (_instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }

        // ResManager is created here. The managers that read loaded resources wait for
        // OnResLoadFinish.
        resManager = new ResManager();
        gameTime = 540f;
        todayNormalNPC = new List<GameObject>();
        todayNormalJd = new List<JsonData>();
    }

    public void OnResLoadFinish()
    {
        // DataManager is built first because the NPCManager constructor reads saved relation
        // values through it. The ShowStartPanel broadcast is what LoadingSceneManager listens for.
        dataManager = new DataManager();
        audioManager = new AudioManager();
        npcManager = new NPCManager();
        taskManager = new TaskManager();
        adManager = new ADManager();
        EventCenter.Broadcast(EventType.ShowStartPanel);
    }

    /// <summary>
    /// 设置游戏阶段
    /// </summary>
    /// <param name="status"></param>
    public void SetGameStatus(GameStatus status)
    {
        switch (status)
        {
            case GameStatus.Menu:
                gameStatus = GameStatus.Menu;
                audioManager.PlayBGM(audioManager.audioDict["BGMMenu"]);
                // From day 2 on, the daily bonus shows when at least a full 24 hours separate the
                // network time from the saved lastSignDate. With no saved date, the
                // DateTime.MinValue default makes the gap huge, so the panel appears.
                if (dataManager.gameDay != 1 &&
                    (Singeton<NetWorkTime>.Instance.GetNetDateTime() - DateTime.Parse(dataManager.GetString("lastSignDate",DateTime.MinValue.ToString()))).Days > 0)
                {
                    Instantiate(uiManager.uiPrefabs["PanelDailyBonus"], uiManager.canvasUI.transform);
                }

                break;

            case GameStatus.News:
                // The day's story and normal customer lists are loaded here, before any later
                // stage reads them.
                InitTodayStoryNPC();
                InitTodayNormalNPC();
                audioManager.PlayEffect(audioManager.audioDict["EffectNews"]);
                audioManager.PauseBGM();
                gameStatus = GameStatus.News;
                GameObject.Find("CanvasGamePlay").transform.Find("PanelNews").gameObject.SetActive(true);
                uiManager.canvasUI.SetActive(false);
                break;

            case GameStatus.RandomEvent:
                uiManager.canvasUI.SetActive(true);
                audioManager.ContinueBGM();
                // Random.Range with int bounds excludes the maximum, so 1..100 makes this a 40%
                // chance, never taken on day 1.
                if (UnityEngine.Random.Range(1, 101) <= 40 && dataManager.gameDay != 1)
                {
                    taskManager.AchievementEvent(19, 1);
                    
                    taskManager.ChallengeEvent(7);
                    uiManager.canvasUI.SetActive(true);
                    gameStatus = GameStatus.RandomEvent;
                    Instantiate(uiManager.uiPrefabs["PanelRandomEvent"], uiManager.canvasUI.transform);
                }
                else
                {
                    SetGameStatus(GameStatus.Rent);
                }

                break;

            case GameStatus.Rent:
                // Rent is due on days 8, 15, 22 and so on; for example, day 8 gives (8-1)%7 == 0.
                if ((dataManager.gameDay - 1) % 7 == 0 && dataManager.gameDay != 1)
                {
                    gameStatus = GameStatus.Rent;
                    Instantiate(npcManager.storyNPCDict["ManagerRent"], GameObject.Find("NPCSlot").transform);
                    EventCenter.Broadcast(EventType.Open);
                }
                else
                {
                    SetGameStatus(GameStatus.AdPerson);
                }

                break;

            case GameStatus.AdPerson:
                // AdPerson visits on days 3, 6, 9 and so on.
                if (dataManager.gameDay % 3 == 0)
                {
                    gameStatus = GameStatus.AdPerson;
                    Instantiate(npcManager.storyNPCDict["AdPerson"], GameObject.Find("NPCSlot").transform);
                    EventCenter.Broadcast(EventType.Open);
                }
                else
                {
                    SetGameStatus(GameStatus.StoryNPC);
                }

                break;

            case GameStatus.StoryNPC:
                gameStatus = GameStatus.StoryNPC;
                curRecipeList.Clear();
                EventCenter.Broadcast(EventType.Open);
                // Ten or more garbage items bring the fine manager first, once per day. The story
                // queue resumes on a later StoryNPC call.
                if (!isTodayManagerFine && garbageList.Count >= 10)
                {
                    isTodayManagerFine = true;
                    Instantiate(npcManager.storyNPCDict["ManagerFine"], GameObject.Find("NPCSlot").transform);
                    break;
                }

                // Entries are keyed "1" to todayStoryNPCNum, and once the index passes the count
                // the day moves on to normal customers. Example: keys News, 1 and 2 give a count
                // of 2, so indexes 1 and 2 spawn and 3 goes to Open.
                if (todayStoryNPCNum == 0 || todayStoryNPCIndex > todayStoryNPCNum)
                {
                    SetGameStatus(GameStatus.Open);
                    break;
                }

                curStoryJd = todayStoryJd[todayStoryNPCIndex.ToString()];
                // An entry with a condition is skipped when its character has already come today
                // or its condition fails, and the recursive call tries the next index. Entries
                // without a condition spawn straight away.
                if (curStoryJd.ContainsKey("condition") && (storyNPCHasCameSet.Contains(curStoryJd["Character"].ToString()) ||
                                                        !StoryConditionJudgement(curStoryJd["condition"].ToString())))
                {
                    todayStoryNPCIndex++;
                    SetGameStatus(GameStatus.StoryNPC);
                    break;
                }

                Instantiate(npcManager.storyNPCDict[curStoryJd["Character"].ToString()],
                    GameObject.Find("NPCSlot").transform);
                storyNPCHasCameSet.Add(curStoryJd["Character"].ToString());
                todayStoryNPCIndex++;
                break;

            case GameStatus.Complete:
                // The ad check runs before the repeat guard, so an ad can show even when Complete
                // is requested again.
                if (isShowFullScreenAd)
                {
                    GameManager.Instance.adManager.ShowFullScreenAd();
                    isShowFullScreenAd = false;
                    startTime = 0f;
                }
                Debug.LogError("回到界面");
                if (gameStatus == GameStatus.Complete)
                {
                    return;
                }

                audioManager.PlayBGM(audioManager.audioDict["BGMMenu"]);
                gameStatus = GameStatus.Complete;
                EventCenter.Broadcast(EventType.Complete);
                break;

            case GameStatus.Open:
                startTimer = true;
                curRecipeList.Clear();
                gameStatus = GameStatus.Open;
                EventCenter.Broadcast(EventType.Open);
                // The same once-per-day fine as in StoryNPC, except that it is not given after
                // closing.
                if (!isTodayManagerFine && !isClose && garbageList.Count >= 10)
                {
                    isTodayManagerFine = true;
                    Instantiate(npcManager.storyNPCDict["ManagerFine"], GameObject.Find("NPCSlot").transform);
                    break;
                }

                if (isClose)
                {
                    SetGameStatus(GameStatus.DayEnd);
                }
                else
                {
                    
                    // Each customer spawns after a random delay of 0 to 2 seconds. The next Open
                    // call repeats this until isClose is set.
                    Invoke("CreateNPC", UnityEngine.Random.Range(0f, 2f));
                }

                break;

            case GameStatus.MakeJuice:
                audioManager.PlayBGM(audioManager.audioDict["BGMMakeJuice"]);
                gameStatus = GameStatus.MakeJuice;
                EventCenter.Broadcast(EventType.MakeJuice);
                // Every fourth day shows the monkey panel unless the equipped Pendant id is 205.
                if (dataManager.gameDay % 4 == 0 && dataManager.curSkinDict["Pendant"] != 205)
                {
                    Instantiate(uiManager.uiPrefabs["PanelMonkey"],
                        GameObject.Find("CanvasUI").transform);
                }

                break;

            case GameStatus.DayEnd:
                gameStatus = GameStatus.DayEnd;
                // Example: sales 100, tips 20, other 0, lost 10, cost 30 and rent 0 give 80. With
                // SalesMul 0.2 the extra sales are (int)(20 + 0.5) = 20, and with TipsMul 0.5 the
                // extra tips are 10, for a profit of 110.
                curProfit = curSales + curTips + otherIncome - curLost - curCost - curRent;
                // Adding 0.5 before the int cast rounds non-negative values to the nearest whole
                // number.
                var mulSales = (int) (curSales * dataManager.mulDict[MulType.SalesMul] + 0.5f);
                var mulTips = (int) (curTips * dataManager.mulDict[MulType.TipsMul] + 0.5f);
                curProfit += mulSales;
                curProfit += mulTips;

                // Only the multiplier bonuses are credited to the save in this method.
                dataManager.AddTips(mulTips);
                dataManager.AddPaperMoney(mulSales);
                var transCanvasGamePlay = GameObject.Find("CanvasGamePlay").transform;
                // The day-end panel and its music wait for the 3-second door tween to finish.
                transCanvasGamePlay.Find("ImageDoor")
                    .GetComponent<RectTransform>()
                    .DOAnchorPos(Vector2.zero, 3)
                    .SetUpdate(false)
                    .OnComplete(() =>
                    {
                        transCanvasGamePlay.Find("PanelDayEnd").gameObject.SetActive(true);
                        audioManager.PlayBGM(audioManager.audioDict["BGMDayEnd"]);
                    });

                break;
        }
    }

    private bool StoryConditionJudgement(string condition)
    {
        // Groups split by '#' are alternatives, and the terms split by ',' within a group must all
        // hold. A plain term must be in storyBrunchTable and a term starting with '!' must be
        // absent. "_re,name,>N" or "_re,name,<N" compares the saved relation strictly and fails
        // when the name has no relation entry. Example: "Met,!Left#_re,Doctor,>5" holds if Met is
        // set and Left is not, or if Doctor's relation exceeds 5. An empty string has no groups
        // and returns false.
        var groups = condition.Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
        var anyGroupMet = false;
        foreach (var c in groups)
        {
            var terms = c.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var allTermsMet = true;
            for (var i = 0; i < terms.Length; i++)
            {
                var co = terms[i];
                if (co == "_re")
                {
                    var name = terms[i + 1];
                    var re = terms[i + 2];
                    int r;
                    if (re[0] == '>')
                    {
                        Debug.Log(re.Replace(">", ""));
                        r = int.Parse(re.Replace(">", ""));
                        if (npcManager.relationDict.ContainsKey(name) && npcManager.relationDict[name] > r)
                        {
                            // Skips the name and comparison terms that were just read.
                            i += 2;
                            continue;
                        }

                        allTermsMet = false;
                        break;
                    }

                    if (re[0] == '<')
                    {
                        r = int.Parse(re.Replace("<", ""));
                        if (npcManager.relationDict.ContainsKey(name) && npcManager.relationDict[name] < r)
                        {
                            i += 2;
                            continue;
                        }

                        allTermsMet = false;
                        break;
                    }

                    continue;
                }

                if (co[0] == '!' && dataManager.storyBrunchTable.Contains(co.Replace("!", "")))
                {
                    allTermsMet = false;
                    break;
                }

                if (co[0] != '!' && !dataManager.storyBrunchTable.Contains(co))
                {
                    allTermsMet = false;
                    break;
                }
            }

            if (allTermsMet)
            {
                anyGroupMet = true;
                break;
            }
        }

        return anyGroupMet;
    }

    private void InitTodayStoryNPC()
    {
        // Called at News each day, so the came-set and the index restart daily. The Story table is
        // keyed by day number, and a day with no key leaves todayStoryJd null.
        storyNPCHasCameSet = new HashSet<string>();
        var storyTable = resManager.GetTextAsset("Story");
        var storyJd = JsonMapper.ToObject(storyTable.text);
        todayStoryJd = storyJd.ContainsKey(dataManager.gameDay.ToString()) ? storyJd[dataManager.gameDay.ToString()] : null;
        if (todayStoryJd == null)
        {
            return;
        }

        todayStoryNPCNum = todayStoryJd.Count;
        if (todayStoryJd.ContainsKey("News"))
        {
            // The News key is not a customer entry, so it is left out of the count.
            todayStoryNPCNum--;
        }
        todayStoryNPCIndex = 1;
    }

    private void InitTodayNormalNPC()
    {
        // Copies the normal NPC prefabs into a per-day pool that CreateNPC draws from without
        // putting them back.
        todayNormalNPC.Clear();
        todayNormalJd.Clear();
        foreach (var t in npcManager.normalNPCList)
        {
            todayNormalNPC.Add(t);
        }

        var normalTable = Instance.resManager.GetTextAsset("CustomNormal");
        var jd = JsonMapper.ToObject(normalTable.text);
        var d = dataManager.gameDay;
        var i = -1;

        // Picks the entry at the position of the first key whose number is at least the current
        // day, or the last entry if no key reaches it. Example: keys 1, 5 and 10 give index 1 for
        // day 5, and index 2 for days 7 and 12.
        foreach (string key in jd.Keys)
        {
            i++;
            Debug.Log(int.Parse(key));
            if (int.Parse(key) >= d)
            {
                break;
            }
        }

        if (i > jd.Keys.Count - 1)
        {
            i--;
        }

        jd = jd[i];
        for (i = 0; i < jd.Count; i++)
        {
            todayNormalJd.Add(jd[i]);
        }
    }

    private void CreateNPC()
    {
        int index = UnityEngine.Random.Range(0, todayNormalNPC.Count);
        NPCPrefab = todayNormalNPC[index];
        // Removing the chosen prefab from the pool means no normal NPC repeats within a day.
        todayNormalNPC.Remove(todayNormalNPC[index]);

        Instantiate(NPCPrefab, GameObject.Find("NPCSlot").transform);
    }

    public void NextDay()
    {
        Analytics.Event("day_pass", "day_pass_" + dataManager.gameDay);
        // The day is advanced before Menu so the daily bonus check sees the new day. AutoSave runs
        // last, after the daily totals are cleared and the sale item is rolled.
        dataManager.AddDay(1);
        SetGameStatus(GameStatus.Menu);
        EventCenter.Broadcast(EventType.NextDay);
        ClearDailyData();
        dataManager.RandomTodaySaleItem();
        dataManager.AutoSave();
    }

    public void RestartToday()
    {
        // Clears every EventCenter listener and today's totals, then reloads the Start scene with
        // OnGameLoaded hooked to the next load.
        EventCenter.ClearTable();
        ClearDailyData();
        SceneManager.sceneLoaded += OnGameLoaded;
        SceneManager.LoadScene("Start");
    }

    public void ClearDailyData()
    {
        isClose = false;
        startTimer = false;
        gameTime = 540f;
        curCost = 0;
        curLost = 0;
        curProfit = 0;
        curRent = 0;
        curSales = 0;
        curTips = 0;
        customerCount = 0;
        otherIncome = 0;
        rateList.Clear();
        patienceList.Clear();
        isTodayManagerFine = false;
    }

    public void OnGameLoaded(Scene s, LoadSceneMode l)
    {
        // Unsubscribes first so the handler runs for one scene load only.
        SceneManager.sceneLoaded -= OnGameLoaded;
        if (s.name == "Game")
        {
            // UIManager must exist before GuideManager is added, because GuideManager.Awake reads
            // uiManager.canvasGuide. The old GuideManager component is destroyed and replaced.
            uiManager = new UIManager();
            if (guideManager != null)
            {
                Destroy(guideManager);
            }

            guideManager = gameObject.AddComponent<GuideManager>();
            // firstStartTime is written only once, on the first Game scene load.
            if (!dataManager.HasKey("firstStartTime"))
            {
                dataManager.SetString("firstStartTime",DateTime.Now.Date.ToString());
            }

            SetGameStatus(GameStatus.Menu);
            StartCoroutine(CheckGuide());
        }

        if (s.name == "Start")
        {
            // Loading Start reloads the saved game and the relations, rebuilds TaskManager, and
            // resets the garbage list, the clock and the time scale.
            garbageList.Clear();
            dataManager.LoadSave();
            audioManager.PlayBGM(audioManager.audioDict["BGMStartScene"]);
            npcManager.ReloadRelation();
            taskManager = new TaskManager();
            gameTime = 540f;
            Time.timeScale = 1;
        }
    }

    private IEnumerator CheckGuide()
    {
        // Waits 0.1 s before looking up the store button. The guide then starts only if it has
        // never begun (status -4).
        yield return new WaitForSeconds(0.1f);
        if (guideManager.guideStatus == -4)
        {
            guideManager.Highlight(GameObject.Find("CanvasUI").transform.Find("PanelLeftUI/ButtonStore"));
            guideManager.ShowText("点击进入商店");
            guideManager.ShowFinger(GameObject.Find("CanvasUI").transform.Find("PanelLeftUI/ButtonStore"));
        }
    }

    public void ShareSuccess()
    {
        Analytics.Event("share_success");
        // Pays 15 paper money at most once per local calendar date, recording the date both in
        // memory and in the save.
        DateTime today = DateTime.Now.Date;
        if (dataManager.lastShareDate.Date != today)
        {
            dataManager.AddPaperMoney(15);
            dataManager.lastShareDate = today;
            dataManager.SetString("lastShareDate", today.ToString());
        }
    }


    public void PauseGame()
    {
        isPause = true;
    }

    public void ContinueGame()
    {
        isPause = false;
    }

    public bool GetIsPause()
    {
        return isPause;
    }

    public void ShowEndStory(string end)
    {
        // Unknown endings do nothing. The two bad endings add IslandFall to storyBrunchTable,
        // which story conditions can test.
        switch (end)
        {
            case "Kris-suck":
                Instantiate(uiManager.uiPrefabs["PanelEndStoryBEKris"], uiManager.canvasUI.transform);
                dataManager.storyBrunchTable.Add("IslandFall");
                break;
            case "Hunter-get":
                Instantiate(uiManager.uiPrefabs["PanelEndStoryBEHunter"], uiManager.canvasUI.transform);
                dataManager.storyBrunchTable.Add("IslandFall");
                break;
            case "Doctor-Protect":
                Instantiate(uiManager.uiPrefabs["PanelEndStoryHENormal"], uiManager.canvasUI.transform);
                break;
            case "Monkey-Protect":
                Instantiate(uiManager.uiPrefabs["PanelEndStoryHEMonkey"], uiManager.canvasUI.transform);
                break;
        }
    }

    /// <summary>
    /// Lets code without a MonoBehaviour of its own run a coroutine on this object, which persists
    /// across scene loads.
    /// </summary>
    public void HelpStartCoroutine(IEnumerator enumerator)
    {
        StartCoroutine(enumerator);
    }
    #endregion
}
