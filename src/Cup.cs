/*
 * Drives the drink cup the player drags around the counter. A drop on an ice cream machine parks
 * the cup there, a drop on the trash empties it, and any other drop sends it home. Other code
 * fills recipeList and calls SetIceCream, SetDecoration and Complete. Complete appends the topping
 * ids, hands a shrunken clone and a copy of the recipe to DeskCupSlot, and raises the Complete
 * status once cupNum reaches the round's target. The equipped cup skin sets the sprite and adds
 * its bonus to the shared mulDict, which is taken back out when the skin is swapped. While a tween
 * runs, onAnimation and a disabled raycastTarget together keep the cup locked.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Cup : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// -1 means no topping. Otherwise it holds the DecorationType value set by SetDecoration.
    /// </summary>
    public int decorationType = -1;
    /// <summary>
    /// -1 means no ice cream. Otherwise it holds the machine's flavour index plus 15.
    /// </summary>
    public int iceCreamType = -1;
    /// <summary>
    /// Must be true before the cup can be dropped onto an ice cream machine. ClearCup sets it back
    /// to false.
    /// </summary>
    public bool isFull = false;
    public bool onAnimation = false;
    private bool onDrag;
    private Vector3 originalPos;
    private Transform originalParent;
    /// <summary>
    /// Indexed by decoration type minus 11, so type 11 shows slot 0 and type 14 shows slot 3.
    /// </summary>
    public GameObject[] decorationSlots;
    private DeskCupSlot deskCupSlot;
    /// <summary>
    /// Ingredient ids for the drink being made. Complete appends the ice cream and topping ids
    /// before passing a copy of the list on.
    /// </summary>
    public List<int> recipeList;
    public Sprite[] icecreamSprites;
    /// <summary>
    /// Counts cups served this round. The Complete event resets it to 0.
    /// </summary>
    public int cupNum;

    private Image selfImage;
    /// <summary>
    /// Keyed by cup skin id. Only ids 91 to 110 carry a bonus, and any other skin leaves mulDict
    /// untouched.
    /// </summary>
    private Dictionary<int, MulType> mulTypeDict;
    private Dictionary<int, float> mulValueDict;
    private int curID;

    private void Awake()
    {
        // The tables must exist before Equip runs a few lines below.
        InitDict();
        recipeList = new List<int>();
        deskCupSlot = GameObject.Find("DeskCupSlot").GetComponent<DeskCupSlot>();
        selfImage = transform.Find("ImageCup").GetComponent<Image>();
        // Every listener added here is removed in OnDestroy.
        EventCenter.AddListener<string, int>(EventType.ChangeSkin, ChangeSkin);
        EventCenter.AddListener(EventType.MakeJuice, PosReset);
        EventCenter.AddListener(EventType.Complete, ResetCupNum);
        // Applies the saved cup skin: its sprite, then its bonus.
        curID = GameManager.Instance.dataManager.curSkinDict["Cup"];
        selfImage.sprite = GameManager.Instance.resManager.GetSprite("Skin", curID.ToString());
        Equip(curID);
        // Records the cup's home position and parent. Drops that miss a target, and finished
        // animations, return the cup here.
        originalPos = transform.localPosition;
        originalParent = transform.parent;
    }

    private void InitDict()
    {
        mulTypeDict = new Dictionary<int, MulType>()
        {
            {91, MulType.CommentMul},
            {92, MulType.CommentMul},
            {93, MulType.CommentMul},
            {94, MulType.CommentMul},
            {95, MulType.CommentMul},
            {96, MulType.CommentMul},
            {97, MulType.CommentMul},
            {98, MulType.CommentMul},
            {99, MulType.CommentMul},
            {100, MulType.CommentMul},
            {101, MulType.CommentMul},
            {102, MulType.CommentMul},
            {103, MulType.CommentMul},
            {104, MulType.CommentMul},
            {105, MulType.CommentMul},
            {106, MulType.CommentMul},
            {107, MulType.CommentMul},
            {108, MulType.CommentMul},
            {109, MulType.CommentMul},
            {110, MulType.CommentMul}
        };

        mulValueDict = new Dictionary<int, float>()
        {
            {91, 0.05f},
            {92, 0.05f},
            {93, 0.05f},
            {94, 0.05f},
            {95, 0.1f},
            {96, 0.1f},
            {97, 0.1f},
            {98, 0.1f},
            {99, 0.1f},
            {100, 0.1f},
            {101, 0.1f},
            {102, 0.1f},
            {103, 0.1f},
            {104, 0.1f},
            {105, 0.1f},
            {106, 0.15f},
            {107, 0.15f},
            {108, 0.15f},
            {109, 0.15f},
            {110, 0.15f}
        };
    }

    /// <summary>
    /// Runs on the MakeJuice event and moves the cup back to its stored home position.
    /// </summary>
    private void PosReset()
    {
        transform.localPosition = originalPos;
    }

    /// <summary>
    /// Switching skins takes out the old skin's bonus before adding the new one, so mulDict holds
    /// one cup bonus at a time. Going from skin 95 to 106 subtracts 0.1 and then adds 0.15.
    /// </summary>
    private void ChangeSkin(string type, int id)
    {
        if (type == "Cup")
        {
            Unequip(curID);
            selfImage.sprite = GameManager.Instance.resManager.GetSprite("Skin", id.ToString());
            curID = id;
            Equip(id);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Once ice cream is set, the home position and parent recorded earlier are kept, so the
        // cup still returns there.
        if (iceCreamType == -1)
        {
            originalPos = transform.localPosition;
            originalParent = transform.parent;
        }
        // With raycasts off, the drop raycast in OnEndDrag hits whatever lies under the cup rather
        // than the cup itself.
        GetComponent<Image>().raycastTarget = false;
        transform.SetAsLastSibling();
        onDrag = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Follows the pointer in world space, with z fixed at 0.
        Vector3 v3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(v3.x, v3.y, 0);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        GameObject target = eventData.pointerCurrentRaycast.gameObject;
        GetComponent<Image>().raycastTarget = true;
        onDrag = false;
        // The machine accepts the cup only if the cup is full, has no ice cream yet and the
        // machine has ice cream to give.
        if (target != null && target.CompareTag("IceCreamMachine") && iceCreamType == -1 && isFull && target.GetComponent<IceCreamMachine>().hasIceCream)
        {
            transform.SetParent(target.transform.Find("CupSlot"));
            transform.localPosition = Vector3.zero;
            // Locks the cup in the machine slot until SetIceCream's tween brings it home.
            onAnimation = true;
            GetComponent<Image>().raycastTarget = false;
            // At tutorial step 14, the guide finger moves to the machine's ButtonOriginal and the
            // step advances.
            if(GameManager.Instance.guideManager.guideStatus == 14)
            {
                GameManager.Instance.guideManager.HideFinger();
                GameManager.Instance.guideManager.ShowFinger(target.transform.Find("ButtonOriginal"));
                GameManager.Instance.guideManager.Highlight(target.transform.Find("ButtonOriginal"));
                GameManager.Instance.guideManager.guideStatus++;
            }
        }
        else if (target != null && target.CompareTag("TrashCan"))
        {
            transform.localPosition = originalPos;
            ClearCup();
            // Sending the cup to the first sibling draws it behind the other UI it was dragged
            // over.
            transform.SetAsFirstSibling();
        }
        else
        {
            transform.SetParent(originalParent);
            transform.localPosition = originalPos;
            transform.SetAsFirstSibling();
        }
    }

    /// <summary>
    /// Throws if type minus 11 falls outside decorationSlots.
    /// </summary>
    public void SetDecoration(int type)
    {
        decorationType = type;
        decorationSlots[type - 11].SetActive(true);
    }

    public void SetIceCream(int type)
    {
        GetComponent<Image>().raycastTarget = false;
        onAnimation = true;
        // Flavour 0 is stored as 15, flavour 2 as 17.
        iceCreamType = type + 15;
        Image icecream = transform.Find("IceCream").GetComponent<Image>();
        icecream.sprite = icecreamSprites[type];
        // Fills the ice cream image over one second. The cup then glides home over another second
        // and is unlocked only when it arrives.
        DOTween.To(() => icecream.fillAmount, x => icecream.fillAmount = x, 1.0f, 1.0f)
            .OnComplete(() =>
        {
            transform.SetParent(originalParent);
            transform.DOLocalMove(originalPos, 1.0f)
            .OnComplete(() =>
            {
                transform.SetAsFirstSibling();
                onAnimation = false;
                GetComponent<Image>().raycastTarget = true;
            });
        });
    }

    public void Complete()
    {
        // Does nothing for an empty recipe, during an animation, or outside the MakeJuice status.
        // It also does nothing at tutorial step 14.
        if (recipeList.Count <= 0 || onAnimation || GameManager.Instance.gameStatus != GameStatus.MakeJuice)
        {
            return;
        }
        if (GameManager.Instance.guideManager.guideStatus == 14) return;
        onAnimation = true;
        GetComponent<Image>().raycastTarget = false;
        transform.SetAsLastSibling();
        // Stores the current position so the replacement drop-in lands where this cup stood.
        originalPos = transform.localPosition;
        if (iceCreamType != -1) recipeList.Add(iceCreamType);
        if (decorationType != -1) recipeList.Add(decorationType);
        // A type 14 topping reports achievement 4. Every served cup reports achievement 1 and
        // challenge 1.
        if(decorationType == 14) GameManager.Instance.taskManager.AchievementEvent(4, 1);
        GameManager.Instance.taskManager.AchievementEvent(1, 1);
        GameManager.Instance.taskManager.ChallengeEvent(1);
        transform.Find("StrawSlot/Straw").gameObject.SetActive(true);
        // Slides the cup right by half the screen width, then serves it in the callback.
        transform.DOLocalMove(new Vector2(transform.localPosition.x + Screen.width / 2, transform.localPosition.y), 1.0f)
            .OnComplete(() =>
            {
                // The clone copies the cup's current look, including straw, ice cream and topping.
                // It is shrunk, made non-interactive and placed in the desk slot.
                GameObject servedCup = Instantiate(gameObject, deskCupSlot.transform);
                servedCup.GetComponent<Cup>().enabled = false;
                // The clone's Awake added the skin bonus again; it is taken back out here.
                servedCup.GetComponent<Cup>().Unequip(curID);
                servedCup.GetComponent<RectTransform>().sizeDelta *= 0.4f;
                servedCup.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                servedCup.GetComponent<Image>().raycastTarget = false;
                // A copy is passed because ClearCup empties recipeList at the end of this
                // callback.
                List<int> recipeCopy = new List<int>();
                recipeList.ForEach(i => recipeCopy.Add(i));
                deskCupSlot.AddJuice(recipeCopy);
                cupNum++;
                // When the served count reaches the round's recipeJuiceNum, the game status is set
                // to Complete.
                if(cupNum == GameManager.Instance.recipeJuiceNum)
                {
                    GameManager.Instance.SetGameStatus(GameStatus.Complete);
                }
                // The image becomes fully transparent, drops in from 200 units above home, then
                // squashes and springs back before it unlocks.
                GetComponent<Image>().color = new Color(1, 1, 1, 0);
                transform.localPosition = originalPos + new Vector3(0, 200, 0);
                transform.DOLocalMove(originalPos, 0.5f)
                .OnComplete(() =>
                {
                    transform.DOScale(new Vector3(1.1f, 0.9f, 0), 0.25f)
                    .SetLoops(2, LoopType.Yoyo)
                    .OnComplete(() =>
                    {
                        onAnimation = false;
                        GetComponent<Image>().raycastTarget = true;
                    });
                });
                // Runs right away, while the drop-in tween is still playing.
                ClearCup();
            });
    }

    public void ClearCup()
    {
        // Moving the water image to y = -50 with zero duration shows the cup as empty at once.
        transform.Find("ImageMask/ImageWater").GetComponent<RectTransform>().DOAnchorPosY(-50, 0);
        recipeList.Clear();
        isFull = false;
        decorationType = -1;
        iceCreamType = -1;
        transform.Find("StrawSlot/Straw").gameObject.SetActive(false);
        transform.Find("IceCream").GetComponent<Image>().fillAmount = 0;
        foreach (GameObject slot in decorationSlots)
        {
            slot.SetActive(false);
        }
    }

    /// <summary>
    /// Unlike ClearCup, this also brings the cup back to its home parent and position and unlocks
    /// it.
    /// </summary>
    public void ResetCup()
    {
        ClearCup();
        transform.SetParent(originalParent);
        transform.localPosition = originalPos;
        transform.SetAsFirstSibling();
        GetComponent<Image>().raycastTarget = true;
        onAnimation = false;
    }

    /// <summary>
    /// Adds this skin's bonus value to the mulDict entry for its MulType. Skins not in the table
    /// add nothing.
    /// </summary>
    private void Equip(int id)
    {
        if (mulTypeDict.ContainsKey(id))
        {
            GameManager.Instance.dataManager.mulDict[mulTypeDict[id]] += mulValueDict[id];
            Debug.Log(mulTypeDict[id].ToString());
            Debug.Log(GameManager.Instance.dataManager.mulDict[mulTypeDict[id]]);
        }
    }

    private void Unequip(int id)
    {
        if(mulTypeDict.ContainsKey(id))
            GameManager.Instance.dataManager.mulDict[mulTypeDict[id]] -= mulValueDict[id];
    }

    private void ResetCupNum()
    {
        cupNum = 0;
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventType.MakeJuice, PosReset);
        EventCenter.RemoveListener<string, int>(EventType.ChangeSkin, ChangeSkin);
        EventCenter.RemoveListener(EventType.Complete, ResetCupNum);
    }

    /// <summary>
    /// If the app pauses mid-drag, the cup snaps home and becomes clickable again.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (onDrag)
        {
            onDrag = false;
            GetComponent<Image>().raycastTarget = true;
            transform.SetParent(originalParent);
            transform.localPosition = originalPos;
            transform.SetAsFirstSibling();
        }
    }
}
