/*
 * Drives one customer: it slides up from below the screen, takes a random entry from today's
 * customer data and talks through TextDialog. Each button's event string can grant money, set
 * story flags, branch to another dialog node or end the talk. Ending a talk that carries a recipe
 * starts a patience countdown in MakeJuice status. The GiveJuiceToNPC event then scores the juices
 * in Comment, and a later button click while the game is Complete runs Pay. Leave and Pay both
 * slide the customer down and call Destroy, which unsubscribes its handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class NormalNPC : MonoBehaviour
{
    private TextDialog dialogText;
    private ImagePatience patienceImage;

    /// <summary>
    /// Holds the data currently in use: the CustomNormal asset in Awake, then this customer's entry
    /// from todayNormalJd, then the Comment asset once juice is scored.
    /// </summary>
    private JsonData jd ;
    private int dialogIndex;
    /// <summary>
    /// Holds the current dialog node split on '#': index 0 is the NPC line, then come pairs of
    /// button text and that button's comma-separated event string.
    /// </summary>
    private string[] dialogInfo;
    private int npcFace;
    private List<List<int>> recipeList;
    private int juiceNum;
    private int juicePrice;
    private int payment;
    private int tips;
    private int rate;
    private float patience;
    private float maxPatience;
    private Animator animator;
    private int curAnimationStateHash;
    private Text textChange;
    
    void Awake()
    {
        // Starting tip value; Comment overwrites it, and Pay credits it and then zeroes it.
        tips = 15;
        rate = 100;
        patience = 100;
        TextAsset jsonFile = GameManager.Instance.resManager.GetTextAsset("CustomNormal");
        jd = JsonMapper.ToObject(jsonFile.text);
        dialogText = GameObject.Find("CanvasGamePlay").transform.Find("PanelMain/PanelDialog/ImageDialogBg/TextDialog")
            .GetComponent<TextDialog>();
        patienceImage = GameObject.Find("CanvasUI").transform.Find("PanelTopUI/ImagePatience").GetComponent<ImagePatience>();
        textChange = GameManager.Instance.uiManager.canvasUI.transform.Find("PanelTopUI/ImagePaperMoney/TextChange").GetComponent<Text>();
        patienceImage.SetFill(1);
        recipeList = new List<List<int>>();
        EventCenter.AddListener<List<List<int>>>(EventType.GiveJuiceToNPC, Comment);
        EventCenter.AddListener<int>(EventType.DialogButtonClick, ButtonDialogOnClick);
        EventCenter.AddListener(EventType.TalkEnd, EndTalkAnimation);
        EventCenter.AddListener(EventType.TalkStart, StartTalkAnimation);
        GetComponent<Image>().SetNativeSize();
        // Starts one screen height below its anchor so Start can slide it up to 0.
        GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-Screen.height);
        GameManager.Instance.audioManager.PlayEffect(GameManager.Instance.audioManager.audioDict["EffectNPCShow"]);
        animator = GetComponent<Animator>();
        if (animator)
        {
            animator.speed = 0;
        }
    }

    void Start()
    {
        GameManager.Instance.customerCount++;
        GetComponent<RectTransform>().DOAnchorPosY(0,1).SetEase(Ease.InOutBack).OnComplete(() =>
        {
            RandomDialog();
        });
        GameManager.Instance.uiManager.imagePatience.Show();
    }
    
    protected virtual void ButtonDialogOnClick(int i)
    {
        dialogText.Clear();
        // Once the game status is Complete, any button ends the talk; with a recipe present,
        // EndDialog then runs Pay.
        if (GameManager.Instance.gameStatus == GameStatus.Complete)
        {
            StartCoroutine(EndDialog());
            return;
        }
        // Button i's event string sits at 2*(i+1): button 0 reads index 2 and button 1 reads index
        // 4.
        string[] eventInfo = dialogInfo[2 * (i + 1)].Split(',');
        EventHandler(eventInfo);
    }
    
    /// <summary>
    /// Tokens after index 0 are side effects, each followed by its argument where it needs one.
    /// eventInfo[0] decides what happens next: ending, leaving, setting a flag, or naming the
    /// dialog node to load.
    /// </summary>
    protected void EventHandler(string[] eventInfo)
    {
        Debug.Log(eventInfo[0]);
        if (eventInfo.Length > 1)
        {
            for (int i = 1; i < eventInfo.Length; i++)
            {
                // Example: "nodeX,_paperMoney,-10" subtracts 10, adds 10 to curLost and shows
                // "-10" in red; positive amounts count toward curSales and show in green.
                if (eventInfo[i] == "_paperMoney")
                {
                    var amount = int.Parse(eventInfo[i + 1]);
                    GameManager.Instance.dataManager.AddPaperMoney(amount);
                    if (amount > 0)
                    {
                        GameManager.Instance.curSales += amount;
                        textChange.color = new Color(0.043137256f, 0.5176471f, 0f, 1.0f);
                        textChange.text = "+" + amount;
                        textChange.gameObject.SetActive(true);
                    }
                    else if (amount < 0)
                    {
                        GameManager.Instance.curLost += Math.Abs(amount);
                        textChange.color = new Color(0.7490196f, 0.27058825f, 0.23921569f, 1f);
                        textChange.text = "" + amount;
                        textChange.gameObject.SetActive(true);
                    }
                }
                else if (eventInfo[i] == "_ad")
                {
                    // The 20 coins are granted only from the reward callback.
                    GameManager.Instance.adManager.ShowReward(() =>
                    {
                        GameManager.Instance.dataManager.AddCoins(20);
                    });
                }
                else if (eventInfo[i] == "_set")
                {
                    if (!GameManager.Instance.dataManager.storyBrunchTable.Contains(eventInfo[i + 1]))
                    {
                        Debug.Log("_set : " + eventInfo[i + 1]);
                        GameManager.Instance.dataManager.storyBrunchTable.Add(eventInfo[i + 1]);
                    }
                }
                else if (eventInfo[i] == "_assistant")
                {
                    Debug.Log("Event : _assistant");
                    EventCenter.Broadcast(EventType.AssistantGuide);
                }
            }
        }

        if (eventInfo[0] == "_end")
        {
            StartCoroutine(EndDialog());
            return;
        }
        // A leading _set records eventInfo[1] as a flag and returns without loading or showing
        // another node.
        if (eventInfo[0] == "_set")
        {
            if (!GameManager.Instance.dataManager.storyBrunchTable.Contains(eventInfo[1]))
            {
                Debug.Log("_set : " + eventInfo[1]);
                GameManager.Instance.dataManager.storyBrunchTable.Add(eventInfo[1]);
            }
            return;
        }
        if (eventInfo[0] == "_leave")
        {
            Leave();
            return;
        }
        dialogInfo = null;
        // eventInfo[0] is either a single node key or condition*key pairs ending with a fallback
        // key. For example, "flagA*nodeA*nodeB" loads nodeA when flagA is in storyBrunchTable and
        // otherwise falls back to nodeB.
        var branches = eventInfo[0].Split('*', StringSplitOptions.RemoveEmptyEntries);
        if (branches.Length > 1)
        {
            for (int i = 0; i < branches.Length; i+=2)
            {
                var hasBranch = true;
                var conditions = branches[i].Split(',', StringSplitOptions.RemoveEmptyEntries);
                for (int j = 0; j < conditions.Length; j++)
                {
                    // A _re condition reads the next item as a name in relationDict and the one
                    // after as a sign and a number. For example, >5 needs that relation to be
                    // above 5; a name missing from relationDict fails the condition.
                    if (conditions[j] == "_re")
                    {
                        if (conditions[j + 2][0] == '>' &&
                            GameManager.Instance.npcManager.relationDict.ContainsKey(conditions[j + 1]) &&
                            GameManager.Instance.npcManager.relationDict[conditions[j + 1]] > int.Parse(conditions[j + 2].Substring(1)))
                        {
                            j += 2;
                        }
                        else if (conditions[j + 2][0] == '<' &&
                            GameManager.Instance.npcManager.relationDict.ContainsKey(conditions[j + 1]) &&
                            GameManager.Instance.npcManager.relationDict[conditions[j + 1]] < int.Parse(conditions[j + 2].Substring(1)))
                        {
                            j += 2;
                        }
                        else
                        {
                            hasBranch = false;
                            break;
                        }
                    }
                    else
                    {
                        // Any other condition is a story flag that must already be set; every
                        // condition in a piece must pass for that piece's key to be used.
                        if (!GameManager.Instance.dataManager.storyBrunchTable.Contains(conditions[j]))
                        {
                            hasBranch = false;
                            break;
                        }
                    }
                }

                if (hasBranch)
                {
                    dialogInfo =  jd[branches[i + 1]].ToString().Split('#');
                    break;
                }
            }
        }

        // When nothing matched, or there was no '*' at all, the last piece is used as the node
        // key.
        if (dialogInfo == null)
        {
            Debug.Log(branches[branches.Length-1]);
            dialogInfo = jd[branches[branches.Length-1]].ToString().Split('#');
        }
        ShowNPCDialog();
    }

    public void ShowNPCDialog()
    {
        dialogText.Clear();
        var buttonList = new List<string>();
        var flagList = new List<bool>();

        // There are (Length-1)/2 button slots. For example, "Hi#Yes#_end#No#_leave" has 5 parts
        // and gives buttons Yes and No; empty button text is skipped.
        for (int i = 0; i < (dialogInfo.Length - 1) / 2; i++)
        {
            if (!String.IsNullOrEmpty(dialogInfo[i * 2 + 1]))
            {
                buttonList.Add(dialogInfo[i * 2 + 1]);
                var buttonEvents = new List<string>(dialogInfo[(i + 1) * 2].Split(','));
                flagList.Add(buttonEvents.Contains("_set"));
            }
        }
        
        // A '%' split with more than one non-empty part selects face 1 for the talk animation, and
        // only the last part is shown as text.
        var npcInfo = dialogInfo[0].Split('%', StringSplitOptions.RemoveEmptyEntries);
        if (npcInfo.Length > 1)
        {
            npcFace = 1;
        }
        else
        {
            npcFace = 0;
        }
        dialogText.ShowDialog(npcInfo [npcInfo.Length-1], buttonList.ToArray(), flagList);
    }
    
    /// <summary>
    /// Without a recipe the customer just leaves. Otherwise, while the game is not Complete, it
    /// switches to MakeJuice after a second and restarts patience from full; once the game is
    /// Complete, it pays.
    /// </summary>
    public IEnumerator EndDialog()
    {
        dialogText.EndDialog();
        if (recipeList.Count == 0)
        {
            Leave();
        }
        else
        {
            if (GameManager.Instance.gameStatus != GameStatus.Complete)
            {
                yield return new WaitForSeconds(1);
                GameManager.Instance.SetGameStatus(GameStatus.MakeJuice);
                patience = maxPatience;
                StartCoroutine(PatienceCount());
            }
            else
            {
                StartCoroutine(Pay());
            }
        }
    }

    void StartTalkAnimation()
    {
        if (animator != null)
        {
            // npcFace picks the talk animation: 0 comes from a plain line or a rating of 4 or
            // more, 1 from a '%'-split line or a rating below 4.
            animator.SetInteger("TalkController", npcFace);
            animator.speed = 1;
            // The state is recorded so EndTalkAnimation can rewind it to its first frame and
            // freeze there.
            curAnimationStateHash = animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
        }
    }
    void EndTalkAnimation()
    {
        if (animator != null)
        {
            animator.Play(curAnimationStateHash,0,0);
            animator.speed = 0;
        }
    }
    
    

    IEnumerator Pay()
    {
        GameManager.Instance.taskManager.ChallengeEvent(0);
        GameManager.Instance.taskManager.AchievementEvent(TaskAchievementType.Customer, 1);
        // Positive payment spawns five notes 0.03 seconds apart; they fly from the cashier to the
        // money icon and are destroyed on arrival. Negative payment only shows red text.
        if (payment > 0)
        {
            textChange.color = new Color(0.24705882f, 0.8117647f, 0.20392157f, 1.0f);
            textChange.text = "+" + payment;
            textChange.gameObject.SetActive(true);
            for (int i = 0; i < 5; i++)
            {
                GameManager.Instance.audioManager.PlayEffect(GameManager.Instance.audioManager.audioDict["EffectPaperMoney"]);
                var go = Instantiate(GameManager.Instance.uiManager.uiPrefabs["ImagePaperMoney"],
                    GameObject.Find("CanvasGamePlay").transform.Find("PanelMain/FrontDesk/Cashier"));
                go.transform.localScale = Vector3.one;
                go.transform.DOMove(GameObject.Find("CanvasUI").transform.Find("PanelTopUI/ImagePaperMoney/Image").position, 1)
                    .OnComplete(() =>
                    {
                        Destroy(go);
                    });
                yield return new WaitForSeconds(0.03f);
            }
        }
        else if(payment<0)
        {
            textChange.color = new Color(0.7490196f, 0.27058825f, 0.23921569f, 1f);
            textChange.text = "" + payment;
            textChange.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(1f);
        GameManager.Instance.dataManager.AddPaperMoney(payment);
        GameManager.Instance.dataManager.AddTips(tips);
        tips = 0;
        
        GameManager.Instance.uiManager.imagePatience.Hide();
        GetComponent<RectTransform>().DOAnchorPosY(-Screen.height,1).SetEase(Ease.InOutBack).OnComplete(() =>
        {
            Destroy();
        });
    }

    /// <summary>
    /// Ticks every 0.1 seconds, not counting paused time, removing 0.2 times the PatienceSpeed
    /// multiplier each tick; with a multiplier of 1, one juice's 100 patience lasts 50 seconds.
    /// Running out marks the game Complete and sends the customer away, and leaving MakeJuice
    /// status stops the loop.
    /// </summary>
    IEnumerator PatienceCount()
    {
        while (patience > 0 && GameManager.Instance.gameStatus == GameStatus.MakeJuice)
        {
            yield return new WaitWhile(GameManager.Instance.GetIsPause);
            patience -= 0.2f * GameManager.Instance.dataManager.mulDict[MulType.PatienceSpeed];
            patienceImage.SetFill(patience / maxPatience);
            if (patience <= 0)
            {
                GameManager.Instance.SetGameStatus(GameStatus.Complete);
                Leave();
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
    
    /// <summary>
    /// Records a zero rate and zero patience for this customer, then exits like Pay but without
    /// payment.
    /// </summary>
    private void Leave()
    {
        dialogText.EndDialog();
        GameManager.Instance.patienceList.Add(0);
        GameManager.Instance.rateList.Add(0);
        GameManager.Instance.uiManager.imagePatience.Hide();
        GetComponent<RectTransform>().DOAnchorPosY(-Screen.height,1).SetEase(Ease.InOutBack).OnComplete(() =>
        {
            Destroy();
        });
    }

    /// <summary>
    /// Takes a random entry out of todayNormalJd, loads its first dialog node and parses the
    /// recipe: even parts are comma-separated ingredient ids and odd parts are prices. Example:
    /// "1,2#30#3,4,5#50" gives two juices, juicePrice 80, maxPatience 200 and recipeList
    /// [[1,2],[3,4,5]].
    /// </summary>
    public void RandomDialog()
    {
        var i = Random.Range(0, GameManager.Instance.todayNormalJd.Count);
        foreach (var j in GameManager.Instance.todayNormalJd)
        {
            Debug.Log(j["dialog_1"].ToString());
        }
        jd = GameManager.Instance.todayNormalJd[i];
        dialogInfo = jd["dialog_1"].ToString().Split('#');
        
        var recipe = jd["recipe"].ToString().Split('#');
        GameManager.Instance.todayNormalJd.Remove(GameManager.Instance.todayNormalJd[i]);
       
        var recipeLength = recipe.Length;
        juiceNum = recipeLength / 2;
        maxPatience = 100 + (juiceNum-1)*100;
        GameManager.Instance.recipeJuiceNum = juiceNum;
        juicePrice = 0;
       
        for (var j = 1; j < recipeLength; j+=2)
        {
            juicePrice += int.Parse(recipe[j]);
        }
        
        for (var j = 0; j < recipeLength; j += 2)
        {
            var indexStrings = recipe[j].Split(',',StringSplitOptions.RemoveEmptyEntries);
            var indexList = new List<int>();
            foreach (var index in indexStrings)
            {
                indexList.Add(int.Parse(index));
            }
            GameManager.Instance.curRecipeList.Add(indexList);
            recipeList.Add(indexList);
        }
       ShowNPCDialog();
    }

    /// <summary>
    /// Scores the given juices and adjusts the result for patience. It then sets payment and tips,
    /// adds to the statistics lists and shows a star-rated line from the Comment asset.
    /// </summary>
    public void Comment(List<List<int>> juice)
    {
        if (juiceNum == 1)
        {
            rate = CommentCoculateSingle(juice[0], recipeList[0]);
        }
        else
        {
            rate = CommentCoculate(juice);
        }

        // Takes up to 30 points off for lost patience: rate 100 with half the patience left
        // becomes 85.
        rate -= (int)(30 - ((patience / maxPatience) * 30));
        Debug.Log("rate"+rate);
        // Example: rate 85 on a juicePrice of 80 pays 68 and, since the rate is at least 60, tips
        // (int)(4.25) = 4; below 30 nothing is paid.
        payment = (int) ((rate / 100.0f) * juicePrice);
        if (rate < 30)
        {
            payment = 0;
        }

        if (rate >= 60)
        {
            tips = (int) ((rate / 100.0f) * 5);
        }
        else
        {
            tips = 0;
        }

        GameManager.Instance.curSales += payment;
        GameManager.Instance.curTips += tips;

        GameManager.Instance.rateList.Add(rate);
        GameManager.Instance.patienceList.Add((int)(patience/ maxPatience * 100));
        
        Debug.Log("tips"+tips);
        Debug.Log("payment"+payment);
        
        // After the CommentMul multiplier, the rate is bucketed into stars: 1-20 is 1, 21-40 is 2,
        // and so on up to 81-100 as 5; anything higher is capped at 5.
        rate = (int) (rate * GameManager.Instance.dataManager.mulDict[MulType.CommentMul]);
        rate = (rate - 1) / 20 + 1;
        rate = rate > 5 ? 5 : rate;
        if (rate == 5)
        {
            GameManager.Instance.taskManager.AchievementEvent(3, 1);
            GameManager.Instance.taskManager.ChallengeEvent(10);
        }

        npcFace = rate >= 4 ? 0 : 1;
        TextAsset jsonFile = GameManager.Instance.resManager.GetTextAsset("Comment");
        jd = JsonMapper.ToObject(jsonFile.text);
        // The line is picked at random from the list stored under the star count written as a
        // string, such as "5".
        dialogText.ShowDialog(jd[rate+""][UnityEngine.Random.Range(0, jd[rate+""].Count)].ToString(), null, null);
    }

    /// <summary>
    /// Scores one juice out of 100. Each recipe id missing from the juice counts as wrong, juice
    /// length beyond the recipe adds more wrongs, and wrongs are capped at the recipe size, keeping
    /// the score between 30 and 100. Example: recipe [1,2,3] and juice [1,2,4,5] give 1 missing
    /// plus 1 extra, so 100 - (int)(2/3*70) = 54.
    /// </summary>
    private int CommentCoculateSingle(List<int> juice, List<int> recipeList)
    {
        var correctCount = 0;
        var wrongCount = 0;
        var recipeCount = recipeList.Count;
        var juiceCount = juice.Count;
        Debug.Log("recipeCount"+recipeCount);
        Debug.Log("juiceCount"+juiceCount);
        foreach (var i in juice)
        {
            Debug.Log(i);
        }

        foreach (var i in recipeList)
        {
            Debug.Log(i);
            if (juice.Contains(i))
            {
                correctCount++;
            }
            else
            {
                wrongCount++;
                Debug.Log(wrongCount);
            }
        }

        wrongCount += juiceCount - recipeCount > 0 ? juiceCount - recipeCount : 0;
        wrongCount = wrongCount > recipeCount ? recipeCount : wrongCount;
        return 100 - (int) ((wrongCount / (float) recipeCount) * 70);
    }

    /// <summary>
    /// Matches recipes to juices greedily in order: each recipe takes the highest-scoring remaining
    /// juice, the first one on ties, then both are removed. The scores are averaged over juiceNum,
    /// e.g. 100 and 54 average to 77.
    /// </summary>
    private int CommentCoculate(List<List<int>> juice)
    {
        var result = 0;
        var remainingRecipes = new List<List<int>>();
        recipeList.ForEach(i => { remainingRecipes.Add(i); });
       
        // j stays 0 because removing the head recipe shifts the next one into its place.
        for (var j = 0; j < remainingRecipes.Count;)
        {
            var recipe = remainingRecipes[j];
            // Sorts in place the same list objects held by recipeList and curRecipeList; the score
            // is unaffected because matching uses Contains.
            recipe.Sort();
            var index = 0;
            var max = 0;
            for (var i = 0; i < juice.Count; i++)
            {
                var singleJuice = juice[i];
                singleJuice.Sort();
                foreach (var s in recipe)
                {
                    Debug.Log(s);
                }

                foreach (var s in singleJuice)
                {
                    Debug.Log(s);
                }
                var singleRate = CommentCoculateSingle(singleJuice, recipe);
                if (singleRate > max)
                {
                    max = singleRate;
                    index = i;
                }
            }
            result += max;
            remainingRecipes.Remove(remainingRecipes[j]);

            // The matched juice is removed from the caller's own list.
            juice.Remove(juice[index]); 
        }
        
        return result / juiceNum;
    }
    
    /// <summary>
    /// Shared by both exit paths: unsubscribes so this customer stops receiving dialog and juice
    /// events, sets the status back to Open, then stops coroutines and destroys the object.
    /// </summary>
    private void Destroy()
    {
        EventCenter.RemoveListener<List<List<int>>>(EventType.GiveJuiceToNPC, Comment);
        EventCenter.RemoveListener(EventType.TalkEnd, EndTalkAnimation);
        EventCenter.RemoveListener<int>(EventType.DialogButtonClick, ButtonDialogOnClick);
        EventCenter.RemoveListener(EventType.TalkStart, StartTalkAnimation);
        GameManager.Instance.SetGameStatus(GameStatus.Open);
        StopAllCoroutines();
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener<List<List<int>>>(EventType.GiveJuiceToNPC, Comment);
        EventCenter.RemoveListener(EventType.TalkEnd, EndTalkAnimation);
        EventCenter.RemoveListener<int>(EventType.DialogButtonClick, ButtonDialogOnClick);
        EventCenter.RemoveListener(EventType.TalkStart, StartTalkAnimation);
    }
}
