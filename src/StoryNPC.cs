/*
 * Drives one story customer on the gameplay canvas: it slides in, plays branching dialog read from
 * the current story JSON, and may take a juice order, fight a timed battle or apply relationship,
 * money and story-flag effects. Awake wires UI references and event-bus listeners, Start slides
 * the NPC up and calls GetDialog, and dialog button clicks feed EventHandler, which either ends
 * the talk, leaves, starts a battle or loads another dialog block through ShowNPCDialog. A
 * GiveJuiceToNPC broadcast reaches Comment, which scores the juice against recipeList and sets
 * payment. EndDialog then pays or leaves, and Leave slides the NPC out and calls Destroy, which
 * removes every listener Awake added and sets the next game status. Battle state (hp, battleTime,
 * isBattle) is shared by three coroutines and ends in BattlePlayerWin or BattlePlayerLose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StoryNPC : MonoBehaviour, IPointerClickHandler, IBattle
{
    protected TextDialog dialogText;
    protected ImagePatience patienceImage;
    protected JsonData jd;
    /// <summary>
    /// Current dialog block split on '#': index 0 is the NPC line (optionally "face%text"), then
    /// pairs of answer text (odd index) and its comma-separated event list (next even index).
    /// </summary>
    protected string[] dialogInfo;
    /// <summary>
    /// Each inner list holds the ingredient ids of one ordered juice; the same list objects are
    /// also added to GameManager.curRecipeList.
    /// </summary>
    protected List<List<int>> recipeList;
    protected int juicePrice;
    protected int juiceNum;
    protected int payment;
    protected int tips;
    /// <summary>
    /// Score from 0 to 100 for the last served juice; payment is this percentage of juicePrice.
    /// </summary>
    protected int rate;
    protected int hp;
    protected int maxHP;
    protected float battleTime;
    protected Image imageRe;
    protected Animator animator;
    protected Text textName;
    protected Text textChange;
    protected float patience;
    /// <summary>
    /// Set on the object, since Awake reads it before doing anything else; when false, relationship
    /// changes are ignored and imageRe is never looked up.
    /// </summary>
    public bool havaRelation;
    protected int curAnimationStateHash;
    protected string NPCCurFaceName;
    /// <summary>
    /// Face trigger last sent to the animator, so StartTalkAnimation only fires a trigger when the
    /// face actually changes.
    /// </summary>
    protected string lastNPCFace;
    protected bool isBattle;
    protected bool isPlayerLose;
    protected bool isEndStory;
    /// <summary>
    /// Battle mask created by StartBattle; both battle-end paths destroy it, so they must not run
    /// unless a battle was started.
    /// </summary>
    protected EventPermeate battleEventPermeate;

    protected void Awake()
    {
        // Drawn behind the other children of its parent so the dialog UI stays on top.
        transform.SetAsFirstSibling();
        rate = 100;
        patience = 100;
        dialogText = GameObject.Find("CanvasGamePlay").transform.Find("PanelMain/PanelDialog/ImageDialogBg/TextDialog").GetComponent<TextDialog>();
        textChange = GameManager.Instance.uiManager.canvasUI.transform.Find("PanelTopUI/ImagePaperMoney/TextChange").GetComponent<Text>();
        patienceImage = GameManager.Instance.uiManager.canvasUI.transform.Find("PanelTopUI/ImagePatience").GetComponent<ImagePatience>();
        patienceImage.SetFill(1);
        recipeList = new List<List<int>>();
        // Each listener added here is removed in Destroy; adding one here means removing it there
        // as well.
        EventCenter.AddListener<List<List<int>>>(EventType.GiveJuiceToNPC, Comment);
        GetComponent<Image>().SetNativeSize();
        EventCenter.AddListener<int>(EventType.DialogButtonClick,ButtonDialogOnClick);
        // Parks the NPC one screen height below its anchor so Start can tween it up to y = 0.
        GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-Screen.height);

        GameManager.Instance.audioManager.PlayEffect(GameManager.Instance.audioManager.audioDict["EffectNPCShow"]);
        jd = GameManager.Instance.curStoryJd;
        
        if (havaRelation)
        {
            imageRe = transform.Find("ImageReBg/ImageMask/Image").GetComponent<Image>();
            // Relationship values are kept in 0..100, so dividing by 100 maps them straight onto
            // the fill amount.
            imageRe.fillAmount =  GameManager.Instance.npcManager.relationDict[jd["Character"].ToString()]/100f;
            Debug.Log(GameManager.Instance.npcManager.relationDict[jd["Character"].ToString()]);
        }
        
        JsonData npcInfoJd = JsonMapper.ToObject(GameManager.Instance.resManager.GetTextAsset("NPCInfo").text);

        textName = dialogText.transform.parent.Find("ImageName/TextName").GetComponent<Text>();
        bool active = false;
        // Looks up the display name for this character in NPCInfo; the name plate stays hidden
        // when no entry matches or no story data is loaded.
        foreach(JsonData i in npcInfoJd)
        {
            if(jd != null&&i["Character"].ToString()==jd["Character"].ToString())
            {
                textName.text = i["Name"].ToString();
                active = true;
                break;
            }
            else
            {
                active = false;
            }
        }
        textName.transform.parent.gameObject.SetActive(active);

        animator = GetComponent<Animator>();
        EventCenter.AddListener(EventType.TalkEnd, EndTalkAnimation);
        EventCenter.AddListener(EventType.TalkStart, StartTalkAnimation);
        if (animator)
        {
            // Layer 1 is the talking layer; it is muted until a TalkStart event arrives.
            animator.SetLayerWeight(1, 0);
        }
    }

    protected void Start()
    {
        GameManager.Instance.customerCount++;
        // GetDialog waits for the one-second entry tween to finish, so the first line appears only
        // once the NPC is in place.
        GetComponent<RectTransform>().DOAnchorPosY(0,1).SetEase(Ease.InOutBack).OnComplete(()=>
            {
                GetDialog();
            }
        );
    }
    
    
    private void Update()
    {
    }
    
    
    protected virtual void GetDialog()
    {
        // The recipe string alternates ingredient lists and prices, e.g. "1,2,3#20#4,5#15" gives
        // length 4, juiceNum 2, juicePrice 20 + 15 = 35, and recipes [1,2,3] and [4,5].
        dialogInfo = jd["dialog_1"].ToString().Split('#');  
        if(jd.ContainsKey("recipe")&&!string.IsNullOrEmpty(jd["recipe"].ToString()))
        {
            string[] recipeInfo = jd["recipe"].ToString().Split('#');
            int length = recipeInfo.Length;
            juiceNum = length/2;
            GameManager.Instance.recipeJuiceNum = juiceNum;


            juicePrice = 0;
            // Odd indexes hold the price of each juice and are summed into one order price.
            for (int i = 1; i < length; i+=2)
            {
                
                juicePrice += Int32.Parse(recipeInfo[i]);
            }

            for (int i = 0; i < length; i += 2)
            {
                string[] ingredients = recipeInfo[i].Split(',');
                List<int> recipe = new List<int>();
                foreach (string s in ingredients)
                {
                    recipe.Add(int.Parse(s));
                }
                Debug.Log(recipe.Count);
                GameManager.Instance.curRecipeList.Add(recipe);
                recipeList.Add(recipe);
            }
        }
        ShowNPCDialog();
    }
    
    /// <summary>
    /// i is the answer index; its events sit at dialogInfo[2*(i+1)], e.g. for
    /// "Hi#Yes#_end#No#_leave" a click with i = 1 reads "_leave".
    /// </summary>
    protected virtual void ButtonDialogOnClick(int i)
    {
        dialogText.Clear();
        // After the juice is judged and the status is Complete, any button skips the events and
        // goes to EndDialog, which pays when a recipe exists.
        if (GameManager.Instance.gameStatus == GameStatus.Complete)
        {
            StartCoroutine(EndDialog());
            return;
        }
        EventHandler(dialogInfo[2*( i + 1)].Split(','));
    }

    /// <summary>
    /// eventInfo[0] is the main action; the later entries are side-effect tags, each followed by
    /// its argument, e.g. "_end,_re,10,_set,metNico" ends the talk after adding 10 relationship and
    /// recording the flag metNico.
    /// </summary>
    protected void EventHandler(string[] eventInfo)
    {
        Debug.Log(eventInfo[0]);
        if (eventInfo.Length > 1)
        {
            // The scan also passes over argument values, which only act if they equal a tag name.
            for (int i = 1; i < eventInfo.Length; i++)
            {
                if (eventInfo[i] == "_re")
                {
                    RelationshipChanged(Int32.Parse(eventInfo[i+1]));
                }
                else if (eventInfo[i] == "_paperMoney")
                {
                    int value = Int32.Parse(eventInfo[i+1]);
                    GameManager.Instance.dataManager.AddPaperMoney(value);
                    
                    
                    if (value > 0)
                    {
                        GameManager.Instance.curSales+= value;
                        textChange.color=new Color(0.04313729f, 0.5176471f, 0);
                        textChange.text = "+"+value;
                        textChange.gameObject.SetActive(true);
                    }
                    else if (value < 0)
                    {
                        GameManager.Instance.curLost += Math.Abs(value);
                        textChange.color=new Color(0.7490196f, 0.2705882f, 0.2392157f);
                        textChange.text = value.ToString();
                        textChange.gameObject.SetActive(true);
                    }
                }
                else if (eventInfo[i] == "_ad")
                {
                    GameManager.Instance.adManager.ShowReward(() =>
                    {
                        GameManager.Instance.dataManager.AddCoins(30);
                        GameManager.Instance.taskManager.ChallengeEvent(3);
                        GameManager.Instance.taskManager.AchievementEvent(TaskAchievementType.WatchingAds,1);
                    });
                }
                else if (eventInfo[i] == "_set")
                {

                    // The story flag table is kept free of duplicate _set entries.
                    if (GameManager.Instance.dataManager.storyBrunchTable.Contains(eventInfo[i + 1]) == false)
                    {
                        Debug.Log("_set : "+eventInfo[i+1]);
                        GameManager.Instance.dataManager.storyBrunchTable.Add(eventInfo[i+1]);
                    }
                }
                else if (eventInfo[i] == "_assistant")
                {
                    Debug.Log("Event : _assistant");
                    EventCenter.Broadcast(EventType.AssistantGuide);
                }
                else if (eventInfo[i] == "_ending")
                {
                    isEndStory = true;
                    GameManager.Instance.ShowEndStory(eventInfo[i+1]);
                    // The ending key is added without the duplicate check used by _set.
                    GameManager.Instance.dataManager.storyBrunchTable.Add(eventInfo[i+1]);
                    
                }
                else if (eventInfo[i] == "_achievement")
                {
                    GameManager.Instance.taskManager.AchievementEvent(int.Parse(eventInfo[i+1]),1);
                }
                else if (eventInfo[i] == "_share")
                {
                    GameObject.FindObjectOfType<ButtonShareTest>().GetComponent<ButtonShareTest>().ShareBtnPress();
                }
            }
        }

        if (eventInfo[0] == "_end")
        {
            StartCoroutine(EndDialog());
        }
        else if (eventInfo[0] == "_set")
        {
            
            // A main "_set" only records the flag; it does not show further dialog, so the
            // conversation waits at its current state.
            if (GameManager.Instance.dataManager.storyBrunchTable.Contains(eventInfo[1]) == false)
            {
                Debug.Log("_set : "+eventInfo[1]);
                GameManager.Instance.dataManager.storyBrunchTable.Add(eventInfo[1]);

            }
        }
        else if(eventInfo[0] == "_leave")
        {
            Leave();
        }
        else if (eventInfo[0] == "_battle")
        {
            StartBattle(int.Parse(eventInfo[1]),int.Parse(eventInfo[2]));
        }
        else
        {
            // Anything else is a jump to another dialog block, written
            // "conditions*key*conditions*key*...*fallbackKey"; dialogInfo is cleared so a failed
            // match can be detected below.
            dialogInfo = null;
            string[] branches = eventInfo[0].Split('*' , StringSplitOptions.RemoveEmptyEntries);
            
            // A single entry such as "dialog_2" has no conditions and is loaded directly by the
            // fallback below.
            if (branches.Length > 1)
            {
                for (int i = 0; i < branches.Length; i+=2)
                {
                    bool hasBranch = true;
                    {
                        // All conditions in a group must hold: "_re,Name,>50" or "_re,Name,<20"
                        // compares that character's relationship, and any other token must already
                        // be a recorded story flag.
                        string[] conditions = branches[i].Split(',',StringSplitOptions.RemoveEmptyEntries);

                        for (int j = 0; j < conditions.Length; j++)
                        {
                            if (conditions[j] == "_re")
                            {
                                if (conditions[j + 2][0] == '>')
                                {
                                    if (GameManager.Instance.npcManager.relationDict.ContainsKey(conditions[j + 1]) &&
                                        GameManager.Instance.npcManager.relationDict[conditions[j + 1]] >
                                        Int32.Parse(conditions[j + 2].TrimStart('>')))
                                    {
                                        // Skips the character name and the threshold that were
                                        // just consumed.
                                        j += 2;
                                        continue;
                                    }
                                    hasBranch = false;
                                    break;
                                }
                                if (conditions[j + 2][0] == '<')
                                {
                                    if (GameManager.Instance.npcManager.relationDict.ContainsKey(conditions[j + 1]) &&
                                        GameManager.Instance.npcManager.relationDict[conditions[j + 1]] <
                                        Int32.Parse(conditions[j + 2].TrimStart('<')))
                                    {
                                        j += 2;
                                        continue;
                                    }
                                    hasBranch = false;
                                    break;
                                }
                                // A "_re" threshold that starts with neither '>' nor '<' fails the
                                // whole group.
                                hasBranch = false;
                                break;
                            }
                            else
                            {
                                if (GameManager.Instance.dataManager.storyBrunchTable.Contains(conditions[j]) == false)
                                {
                                    hasBranch = false;
                                    break;
                                }
                            }

                            
                            
                        }
                    }
                    
                    if (hasBranch == true)
                    {
                        // The first group whose conditions all pass selects the key right after
                        // it.
                        dialogInfo = jd[branches[i+1]].ToString().Split('#');
                        break;
                    }
               
                }
            }

            if (dialogInfo == null)
            {
                // When no group matched, the last entry is used as the fallback key, e.g.
                // "_re,Nico,>50*happy*normal" loads "normal" when Nico's relationship is 50 or
                // less.
                dialogInfo = jd[branches[branches.Length-1]].ToString().Split('#');
            }
         
            
            ShowNPCDialog();
        }
    }
    
    /// <summary>
    /// hp is the number of hit points the player must deal and time the number of seconds allowed;
    /// the timer, movement and attack loops run until BattlePlayerWin or BattlePlayerLose stops all
    /// coroutines.
    /// </summary>
    public virtual void StartBattle(int hp,int time)
    {
        this.hp = hp;
        maxHP = hp;
        battleTime = time;
        isBattle = true;
        dialogText.EndDialog();
        StartCoroutine(BattleTimeCount());
        StartCoroutine(BattleMove());
        StartCoroutine(BattleAttack());
        animator.SetLayerWeight(1, 1);
        battleEventPermeate =
            Instantiate(GameManager.Instance.uiManager.uiPrefabs["BattleMask"],
                GameObject.Find("CanvasGamePlay").transform).GetComponent<EventPermeate>();
        battleEventPermeate.target = gameObject;
        EventCenter.Broadcast(EventType.BattleStart,this);
        // The battleGuide key runs 0, 1, 2: the hint is shown once here at 0, and the first battle
        // end hides it and stores 2.
        if (GameManager.Instance.dataManager.GetInt("battleGuide") == 0)
        {
            GameManager.Instance.guideManager.ShowText("捣乱的羊驼出现了，点击进行攻击！");
            GameManager.Instance.dataManager.SetInt("battleGuide",1);
        }
    }

    /// <summary>
    /// assistantID above zero selects the "Hit" trigger for that assistant; zero or less is the
    /// player's own hit with the particle burst. luck is the percent chance of a 20-coin bonus.
    /// </summary>
    public virtual void BattleHit(int damage,int assistantID,int luck)
    {
        transform.GetComponent<RectTransform>().DOShakeAnchorPos(0.1f,50f );
        if (assistantID > 0)
        {
            animator.SetTrigger("Hit" + assistantID);
        }
        else
        {
            transform.Find("Particle").GetComponent<ParticleSystem>().Play();
            animator.SetTrigger("PlayerHit");
        }
        
        // A hit of at least the remaining hp ends the battle as a win; the rest of this method
        // still runs after that.
        if (hp > damage)
        {
            hp -= damage;

        }
        else
        {
            isBattle = false;
            hp = 0;
            BattlePlayerWin();
        }

        // Range(1, 101) gives an integer from 1 to 100, so luck 5 pays coins on about 5 hits in
        // 100.
        if (UnityEngine.Random.Range(1, 101) <= luck)
        {
            GameManager.Instance.dataManager.AddCoins(20);
            transform.Find("CoinParticle").GetComponent<ParticleSystem>().Play();
        }
        
        EventCenter.Broadcast(EventType.NPCBattleInfoChanged,hp,maxHP,battleTime);
    }
    
    protected virtual IEnumerator BattleMove()
    {
        // During battle the NPC is moved under PanelMain with a bottom pivot so its random y
        // offsets are measured from its feet.
        transform.SetParent(GameObject.Find("PanelMain").transform);
        GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0);
        transform.SetSiblingIndex(3);
        Vector2 origin = GetComponent<RectTransform>().anchoredPosition;
        float originY = GetComponent<RectTransform>().anchoredPosition.y;
        while (true)
        {
            // Picks a random x across the canvas and turns Body to face it (yaw 0 for right, 180
            // for left).
            float width = GameObject.Find("CanvasGamePlay").GetComponent<RectTransform>().rect.width;
            float posX = UnityEngine.Random.Range(0, width);
            float moveDis = Math.Abs(GetComponent<RectTransform>().anchoredPosition.x - posX);

            transform.Find("Body").DOLocalRotateQuaternion(
                posX > GetComponent<RectTransform>().anchoredPosition.x
                    ? Quaternion.Euler(0, 0, 0)
                    : Quaternion.Euler(0, 180, 0), 0.2f);

            // The tween time scales with distance: crossing the full width takes 3.5 s; e.g. width
            // 1000 and distance 400 gives 1.4 s of movement.
            GetComponent<RectTransform>().DOAnchorPosX(posX, moveDis / width * 3.5f).SetEase(Ease.Linear);
            
            float posY = UnityEngine.Random.Range(originY - 300f, originY);
            GetComponent<RectTransform>().DOAnchorPosY(posY, moveDis/ width * 3.5f).SetEase(Ease.Linear);
            // The wait uses 5 instead of 3.5, so in that example it waits 2 s and pauses 0.6 s at
            // the target before moving again.
            yield return new WaitForSeconds(moveDis/ width * 5);
        }
    }

    protected virtual IEnumerator BattleAttack()
    {
        while (true)
        {
            // Turns the head 180 degrees about y on every attack, so it faces the other way each
            // second.
            transform.Find("Body/Head").localRotation = Quaternion.Euler(transform.Find("Body/Head").localRotation.eulerAngles + new Vector3(0,180,0));
            animator.SetTrigger("Attack");

            yield return new WaitForSeconds(1f);
        }
    }
    
    /// <summary>
    /// Counts battleTime down and broadcasts hp, maxHP and remaining time each step; running out of
    /// time is a loss.
    /// </summary>
    protected IEnumerator BattleTimeCount()
    {
        WaitForFixedUpdate fps = new WaitForFixedUpdate();
        while (true)
        {
            // Stops once BattleHit has ended the battle by a win.
            if (isBattle == false)
            {
                break;
            }

            battleTime -= Time.deltaTime;
            if (battleTime < 0)
            {
                isBattle = false;
                battleTime = 0;
                BattlePlayerLose();
                break;
            }

            EventCenter.Broadcast(EventType.NPCBattleInfoChanged, hp, maxHP, battleTime);

            yield return fps;
        }
        
        
    }

    /// <summary>
    /// Clears the battle UI, stops the battle coroutines and leaves; isPlayerLose false lets
    /// Destroy pick the normal next status.
    /// </summary>
    public void BattlePlayerWin()
    {
        Destroy(battleEventPermeate.gameObject);
        GetComponent<Image>().raycastTarget = false;
        isPlayerLose = false;
        StopAllCoroutines();
        EventCenter.Broadcast(EventType.BattleEnd);
        if (GameManager.Instance.dataManager.GetInt("battleGuide") == 1)
        {
            GameManager.Instance.guideManager.HideText();
            GameManager.Instance.dataManager.SetInt("battleGuide",2);
        }
        Leave();
    }

    /// <summary>
    /// Same cleanup as a win, but isPlayerLose makes Destroy open the lose panel instead of moving
    /// on.
    /// </summary>
    public void BattlePlayerLose()
    {
        Destroy(battleEventPermeate.gameObject);
        GetComponent<Image>().raycastTarget = false;
        StopAllCoroutines();
        EventCenter.Broadcast(EventType.BattleEnd);
        if (GameManager.Instance.dataManager.GetInt("battleGuide") == 1)
        {
            GameManager.Instance.dataManager.SetInt("battleGuide",2);
            GameManager.Instance.guideManager.HideText();
        }

        isPlayerLose = true;
        Leave();
    }  
    
    
    /// <summary>
    /// Builds the answer buttons from the current block and shows the NPC line. An answer is
    /// flagged in meetTheBranch when its events contain "_set".
    /// </summary>
    protected void ShowNPCDialog()
    {
        dialogText.Clear();
        List<string> answerList = new List<string>();
        List<bool> meetTheBranch = new List<bool>();
        // With Length n there are (n - 1) / 2 answer pairs; empty answer texts are left out.
        for (int i = 0; i < (dialogInfo.Length-1) / 2; i++)
        {
            if (string.IsNullOrEmpty(dialogInfo[i*2+1]) == false)
            {
                answerList.Add(dialogInfo[i*2+1]);
                List<String> answerEvents = new List<String>(dialogInfo[(i+1)*2].Split(','));
                meetTheBranch.Add(answerEvents.Contains("_set"));
            }
        }

        string[] faceAndText = dialogInfo[0].Split('%',StringSplitOptions.RemoveEmptyEntries);
        if (faceAndText.Length <= 1)
        {
            NPCCurFaceName = "Default";
        }
        else
        {
            NPCCurFaceName = faceAndText[0];
        }
        
        
        dialogText.ShowDialog(faceAndText[faceAndText.Length-1],answerList.ToArray(),meetTheBranch);
    }
    
    /// <summary>
    /// Adds value to this character's relationship and keeps the result within 0..100.
    /// </summary>
    protected void RelationshipChanged(int value)
    {
        Debug.Log(value);
        string character = jd["Character"].ToString();
        if (!havaRelation)
        {
            return;
        }

        int oldValue = GameManager.Instance.npcManager.relationDict[character];
        Debug.Log(oldValue);
        // A loss larger than the current value is cut down, e.g. old 3 and value -5 become value
        // -3 and new 0; this adjusted value is what the achievement receives.
        if (oldValue + value < 0)
        {
            value = -oldValue;
        }
        oldValue += value;
        Debug.Log(oldValue);
        // Gains above 100 are clamped only in the stored value: old 98 plus 10 stores 100 but
        // still reports 10 to the particle check and the achievement.
        oldValue = oldValue < 0 ? 0 : oldValue > 100 ? 100 : oldValue;
        GameManager.Instance.npcManager.SetRelationship(character, oldValue);
        imageRe.fillAmount = oldValue/ 100f;
        if (value > 0)
        {
            GetComponent<ParticleSystem>().Play();
        }
        
        int achievementId = -1;
        // Only these characters count toward the relationship achievements; any other name leaves
        // achievementId at -1.
        switch (jd["Character"].ToString())
        {
            case "Nico":
                achievementId = 20;
                break;
            case "RedLady":
                achievementId = 21;
                break;
            case "Jackson":
                achievementId = 22;
                break;
            case "Beggar":
                achievementId = 23;
                break;
            case "Liter":
                achievementId = 24;
                break;
            case "Kris":
                achievementId = 25;
                break;
        }

        if (achievementId != -1)
        {
            GameManager.Instance.taskManager.AchievementEvent(achievementId,value);
        }
    }

    protected void EndAnimation()
    {
        if (animator != null)
        {
            animator.SetInteger("Controller", 0);
        }
    }
    
    /// <summary>
    /// With no recipe the NPC leaves; before the juice is judged it switches the game to juice
    /// making after a second; once judged (Complete) it pays.
    /// </summary>
    protected IEnumerator EndDialog()
    {
        dialogText.EndDialog();
        if(recipeList.Count == 0)
        {
            Leave();
        }
        else if(GameManager.Instance.gameStatus!= GameStatus.Complete)
        {
                yield return new WaitForSeconds(1);
                GameManager.Instance.SetGameStatus(GameStatus.MakeJuice);
        }
        else
        {
            StartCoroutine(Pay());
        }
    }
    
    /// <summary>
    /// Counts the served customer, shows the amount, then credits payment and tips after one second
    /// and leaves.
    /// </summary>
    protected IEnumerator Pay()
    {
        GameManager.Instance.taskManager.AchievementEvent(TaskAchievementType.Customer,1);
        GameManager.Instance.taskManager.ChallengeEvent(4);
        if (payment > 0)
        {
            textChange.color=new Color(0.2470588f, 0.8117647f, 0.2039216f);
            textChange.text = "+"+payment;
            textChange.gameObject.SetActive(true);
            // Five paper money sprites fly from the cashier to the money icon, 0.03 s apart, each
            // destroyed when its tween ends.
            for (int i = 0; i < 5; i++)
            {
                GameManager.Instance.audioManager.PlayEffect(GameManager.Instance.audioManager.audioDict["EffectPaperMoney"]);
                GameObject money =
                    GameObject.Instantiate(GameManager.Instance.uiManager.uiPrefabs["ImagePaperMoney"],
                        GameObject.Find("CanvasGamePlay").transform.Find("PanelMain/FrontDesk/Cashier"));
                money.transform.localScale = Vector3.one;
                money.transform.DOMove(GameObject.Find("CanvasUI").transform.Find("PanelTopUI/ImagePaperMoney/Image")
                    .position, 1f).OnComplete(()=>
                {
                    GameObject.Destroy(money);
                });
                yield return new WaitForSeconds(0.03f);
            }
        }
        else if (payment < 0)
        {
            textChange.color= new Color(0.7490196f,0.2705882f,0.2392157f);
            textChange.text = payment.ToString();
            textChange.gameObject.SetActive(true);
        }
        
        yield return new WaitForSeconds(1f);

        GameManager.Instance.dataManager.AddPaperMoney(payment);
        GameManager.Instance.dataManager.AddTips(tips);
        // Tips are reset once credited.
        tips = 0;
        
        Leave();
    }
    
    /// <summary>
    /// The story JSON's optional "event" entry runs when the NPC leaves; Destroy runs when the
    /// one-second exit tween ends.
    /// </summary>
    protected virtual void Leave()
    {   
        dialogText.EndDialog();
        if(jd.ContainsKey("event"))
        {
            NPCEventHandler npcEventHandler = new NPCEventHandler();
            npcEventHandler.EventHandler(jd["event"].ToString());
        }
        GameManager.Instance.uiManager.imagePatience.Hide();
        GetComponent<RectTransform>().DOAnchorPosY(-Screen.height,1).SetEase(Ease.InOutBack).OnComplete(()=>
         {
             Destroy();
         });
    }
    
    /// <summary>
    /// Scores the served juice, sets payment and tips, updates the day counters and relationship,
    /// then shows the "good" or "bad" reaction line.
    /// </summary>
    protected void Comment(List<List<int>> juice)
    {

        if (juiceNum == 1)
        {
            rate = CommentCoculateSingle(juice[0],recipeList[0]);
        }
        else
        {
            rate = CommentCoculate(juice);
        }
        
        
        Debug.Log("rate"+rate);
        // rate 75 with juicePrice 40 gives payment 30; any rate below 30 pays nothing.
        payment =  (int)(rate / 100f * juicePrice);
        if (rate < 30)
        {
            payment = 0;
        }

        if (rate >= 60)
        {
            tips = (int)(rate/100f * 0);
        }
        else
        {
            tips = 0;
        }
        
        if (payment >= 0)
        {
            GameManager.Instance.curSales += payment;
        }
        else
        {
            GameManager.Instance.curLost -= payment;
        }
        
        GameManager.Instance.curTips += tips;
        GameManager.Instance.rateList.Add(rate);
        GameManager.Instance.patienceList.Add((int)patience);
        Debug.Log("tips"+tips);
        Debug.Log("payment"+payment);
        string type;
        // Above 65 is good: +10 relationship and the per-character appreciation achievement;
        // otherwise -5 relationship.
        if(rate > 65)
        {
            type = "good";
            AchievementNPC();
            RelationshipChanged(10);
        }
        else
        {
            type = "bad";
            RelationshipChanged(-5);
        }

        // Counts for Jimmy whatever the rate was.
        if (jd["Character"].ToString() == "Jimmy")
        {
            GameManager.Instance.taskManager.AchievementEvent(TaskAchievementType.AppreciatedJimmy,1);
        }
 
        Debug.Log("comment"+type);
        // The reaction entry is "face%text#events"; its events run before the reaction line is
        // shown.
        string[] branch = jd[type].ToString().Split('#',StringSplitOptions.RemoveEmptyEntries);
        if (branch.Length > 1)
        {
            EventHandler(branch[1].Split(',' , StringSplitOptions.RemoveEmptyEntries));
        }
        string[] faceAndText = branch[0].Split('%',StringSplitOptions.RemoveEmptyEntries);
        if (faceAndText.Length <= 1)
        {
            NPCCurFaceName = "Default";
        }
        else
        {
            NPCCurFaceName = faceAndText[0];
        }
        dialogText.ShowDialog(faceAndText[faceAndText.Length-1] , null , null);
    }
    
    /// <summary>
    /// Maps the six named characters to their appreciation achievement ids; any other character
    /// earns none.
    /// </summary>
    protected void AchievementNPC()
    {
        int achievementId = -1;
        switch (jd["Character"].ToString())
        {
            case "Nico":
                achievementId = 13;
                break;
            case "RedLady":
                achievementId = 14;
                break;
            case "Jackson":
                achievementId = 15;
                break;
            case "Beggar":
                achievementId = 16;
                break;
            case "Liter":
                achievementId = 17;
                break;
            case "Kris":
                achievementId = 18;
                break;
        }

        if (achievementId != -1)
        {
            GameManager.Instance.taskManager.AchievementEvent(achievementId, 1);
        }
        
    }
    
    /// <summary>
    /// Scores one juice against one recipe as 100 minus the wrong share; each recipe ingredient
    /// missing from the juice and each ingredient beyond the recipe's length counts as wrong.
    /// </summary>
    protected int CommentCoculateSingle(List<int> juice, List<int> recipeList)
    {

        int correctCount = 0;
        int wrongCount = 0;
        int recipeLength = recipeList.Count;
        int juiceLength = juice.Count;
        foreach (var i in juice)
        {
            Debug.Log(i);
        }
        
        foreach (int i in recipeList)
        {
            if (juice.Contains(i))
            {
                correctCount++;
            }
            else
            {
                wrongCount++;
            }
        }

        // E.g. recipe [1,2,3] and juice [1,2,4,5]: ingredient 3 is missing (wrong 1) and the juice
        // has one more ingredient than the recipe (wrong 2), giving 100 - 66 = 34.
        wrongCount += (juiceLength - recipeLength) > 0 ? juiceLength - recipeLength : 0;
        // The cap keeps the score at 0 or more.
        wrongCount = wrongCount > recipeLength ? recipeLength : wrongCount;
        
        Debug.Log("wrongCount: "+wrongCount);
        
        return 100 - (int) ((float)wrongCount / recipeLength * 100f);
    }
    
    /// <summary>
    /// Matches each ordered recipe to the served juice that scores best against it and averages the
    /// scores over juiceNum, e.g. scores 100 and 50 give 75.
    /// </summary>
    protected int CommentCoculate(List<List<int>> juice)
    {
        
        int rate = 0;
        List<List<int>> restRecipes = new List<List<int>>();
        recipeList.ForEach(i =>
        {
            restRecipes.Add(i);
        });


        // i stays 0: each pass removes the first remaining recipe, so the loop ends when none are
        // left.
        for (int i = 0; i < restRecipes.Count;)
        {
            List<int> recipe1 = restRecipes[i];
            // Sort works in place on the shared list objects, so recipeList and the caller's juice
            // lists end up sorted.
            recipe1.Sort();

            int selIndex = 0;
            int maxRate = 0;

            for (int j = 0; j < juice.Count; j++)
            {
                List<int> recipe2 = juice[j];
                recipe2.Sort();
                int singleRate = CommentCoculateSingle(recipe2, recipe1);
                if (singleRate > maxRate)
                {
                    maxRate = singleRate;
                    // When no juice scores above 0, selIndex stays 0 and the first juice is used
                    // up.
                    selIndex = j;
                }
            }

            rate += maxRate;
            Debug.Log("tmpRate:" + maxRate);
            restRecipes.Remove(restRecipes[i]);
            // The chosen juice is removed from the caller's list so it cannot match a second
            // recipe.
            juice.Remove(juice[selIndex]);
        }
        return rate / juiceNum;
    }

    
    /// <summary>
    /// Sends the face trigger only when it differs from the last one sent and enables the talking
    /// layer.
    /// </summary>
    protected void StartTalkAnimation()
    {
        if (animator != null)
        {
            if(lastNPCFace != NPCCurFaceName)
            {
                animator.SetTrigger(NPCCurFaceName);
                lastNPCFace = NPCCurFaceName;
            }
            
            animator.SetLayerWeight(1, 1);
        }
    }

    protected void EndTalkAnimation()
    {

        if (animator != null)
        {
            animator.SetLayerWeight(1, 0);
        }
    }  
    
    
    /// <summary>
    /// Shadows Object.Destroy by name; the call to Destroy(this.gameObject) below passes an
    /// argument and so goes to the engine's version.
    /// </summary>
    protected virtual void Destroy()
    {
        StopAllCoroutines();
        textName.transform.parent.gameObject.SetActive(false);
        EventCenter.RemoveListener<int>(EventType.DialogButtonClick, ButtonDialogOnClick);
        EventCenter.RemoveListener<List<List<int>>>(EventType.GiveJuiceToNPC, Comment);
        EventCenter.RemoveListener(EventType.TalkEnd, EndTalkAnimation);
        EventCenter.RemoveListener(EventType.TalkStart, StartTalkAnimation);
        // Picks what comes next: the lose panel after a lost battle, the day end after a story
        // ending, otherwise the next story NPC.
        if (isPlayerLose)
        {
            Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelBattleLose"],GameManager.Instance.uiManager.canvasUI.transform);
        }
        else if(isEndStory)
        {
            GameManager.Instance.SetGameStatus(GameStatus.DayEnd);
        }
        else
        {
            GameManager.Instance.SetGameStatus(GameStatus.StoryNPC);
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Clicks only count while a battle runs: each deals 5 damage as a player hit with a 5 percent
    /// coin chance, and moves the hit particle to the pointer's world position.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (isBattle == true)
        {
            var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            transform.Find("Particle").position = new Vector3(pos.x, pos.y,90);
            BattleHit(5, -1, 5);
            GameManager.Instance.audioManager.PlayEffect(GameManager.Instance.audioManager.audioDict["EffectPlayerAttack"]);
        }
    }
}
