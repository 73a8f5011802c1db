/*
 * Lets the player drag a fruit from its shelf, put it on the cutting board, cut it, then drop it
 * into a bowl or the trash. At drag start a fresh fruit leaves a new copy of its prefab behind,
 * and the dragged one follows the mouse under CanvasGamePlay. Where it is dropped decides what
 * happens, using the shared status ("Normal", then "OnBoard") and isCut fields. Placing a fruit on
 * the board charges its price, the CutFruit broadcast swaps it to its cut sprite, and a cut fruit
 * can then enter a bowl once. Fruits whose type is not in itemStatusTable stay hidden until a
 * matching Unlock event arrives.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FruitBase : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IFruit
{
    /// <summary>
    /// Cloned at drag start so the shelf keeps a fruit to take, and the clone is placed at sibling
    /// index 1.
    /// </summary>
    public GameObject selfPrefab;
    public FruitType type;
    //水果状态
    public string status = "Normal";
    //是否被切
    public bool isCut = false;
    //切之前和切之后的图片
    public Sprite[] sprite;
    //水果的起始位置
    protected Vector2 startPos;
    //水果的起始父物体
    protected Transform startParent;
    //水果自身的image
    protected Image imageSelf;
    //水果的价格
    public int price;
    /// <summary>
    /// True from OnBeginDrag until OnEndDrag. OnApplicationPause reads it to settle a fruit that is
    /// still being dragged.
    /// </summary>
    protected bool onDrag = false;
    protected virtual void Awake()
    {
        name = type.ToString();
        imageSelf = GetComponent<Image>();
        // Every fruit instance listens to the same CutFruit broadcast. Cut acts only on the fruits
        // that qualify, and OnDestroy removes the listener.
        EventCenter.AddListener(EventType.CutFruit, Cut);
        //水果未解锁则修改隐藏状态（除了薄荷）
        if (!GameManager.Instance.dataManager.itemStatusTable.ContainsKey((int)type))
        {
            // Only locked fruits subscribe, and Unlock unsubscribes once its own id arrives.
            EventCenter.AddListener<int>(EventType.Unlock, Unlock);
            // A locked Mint hides only itself, while every other type hides its parent object.
            if (type == FruitType.Mint)
            {
                gameObject.SetActive(false);
            }
            else
            {
                transform.parent.gameObject.SetActive(false);
            }
        }
    }
    //水果解锁之后的显示状态
    private void Unlock(int id)
    {
        if ((int)type == id)
        {
            // Here the choice between self and parent is keyed on id 7, not on FruitType.Mint as
            // in Awake.
            if (id == 7)
            {
                gameObject.SetActive(true);
            }
            else
            {
                transform.parent.gameObject.SetActive(true);
            }
            EventCenter.RemoveListener<int>(EventType.Unlock, Unlock);
        }
    }
    //开始拖拽
    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        // Only a fruit not yet on the board spawns a replacement and records startPos. A board
        // fruit keeps the startPos from its first drag.
        if (status == "Normal")
        {
            var shelfCopy = Instantiate(selfPrefab, transform.position, Quaternion.identity, transform.parent);
            shelfCopy.transform.SetSiblingIndex(1);
            // sprite[0] is the image before cutting, and Cut switches to sprite[1].
            imageSelf.sprite = sprite[0];
            imageSelf.SetNativeSize();
            startPos = transform.position;
        }
        // Turned off so the raycast at drop time hits the object underneath, not the dragged
        // fruit.
        imageSelf.raycastTarget = false;
        //更改父物体为Canvas,
        startParent = transform.parent;
        // Reparented to the top canvas so it draws above the shelf while dragged.
        transform.SetParent(GameObject.Find("CanvasGamePlay").transform);
        onDrag = true;
    }
    //跟随鼠标移动
    public void OnDrag(PointerEventData eventData)
    {
        // Tracks the mouse through Camera.main with z forced to 0, rather than using
        // eventData.position.
        Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(position.x, position.y, 0);
    }
    //鼠标松开
    public virtual void OnEndDrag(PointerEventData eventData)
    {
        // The object under the pointer picks the branch below. Null, meaning empty space, falls
        // through to the final else.
        var target = eventData.pointerCurrentRaycast.gameObject;
        imageSelf.raycastTarget = true;
        onDrag = false;
        //放在案板上
        if (target != null
            && target.CompareTag("CuttingBoard")
            && target.transform.childCount < 3
            && status != "OnBoard"
            )
        {
            // The board accepts a drop only while it has fewer than three children. A fruit
            // already OnBoard is never charged twice: dropped on the board again, it fails this
            // test and the final else returns it.
            status = "OnBoard";
            //更改父物体并置顶
            transform.SetParent(GameObject.Find("CuttingBoard").transform);
            transform.SetAsFirstSibling();
            imageSelf.raycastTarget = false;
            // Clicks stay off during the 0.5 s slide and come back on in OnComplete, after this
            // method's later raycast reset.
            transform.GetComponent<RectTransform>().DOAnchorPos(Vector3.zero, 0.5f)
                .OnComplete(() =>
                {
                    imageSelf.raycastTarget = true;
                });
            // The price is paid when the fruit lands on the board, and curCost grows by the same
            // amount.
            GameManager.Instance.dataManager.AddPaperMoney(-price);
            GameManager.Instance.curCost += price;
            GameManager.Instance.audioManager.PlayEffect(GameManager.Instance.audioManager.audioDict["EffectPu"]);
            // Guide step 2 advances when a fruit reaches the board.
            if (GameManager.Instance.guideManager.guideStatus == 2)
            {
                GameManager.Instance.guideManager.guideStatus++;
                GameManager.Instance.guideManager.HideFinger();
            }
            imageSelf.raycastTarget = false;
        }
        //放在碗上
        else if (target != null
            && target.CompareTag("Bowl"))
        {
            var fruitList = target.GetComponent<Bowl>().fruitsList;
            //水果已经切过且碗中无该水果
            if (isCut && !fruitList.Contains((int)type))
            {
                // A cut fruit enters the bowl only if its type is not there yet. Example: a cut
                // board fruit whose type is already in the bowl goes to the next branch and
                // returns to the board with a warning.
                target.GetComponent<Bowl>().AddFruit((int)type);
                GameManager.Instance.audioManager.PlayEffect(GameManager.Instance.audioManager.audioDict["EffectPu"]);
                DestroyAnimation();
            }
            //水果在案板上
            else if (status == "OnBoard")
            {
                // The fruit is moved first and reparented to the board only when the tween
                // completes.
                transform.DOMove(GameObject.Find("CuttingBoard").transform.position, 0.3f)
                    .SetEase(Ease.OutQuad)
                    .OnComplete(() =>
                    {
                        transform.SetParent(GameObject.Find("CuttingBoard").transform);
                        transform.SetAsFirstSibling();
                    });
                EventCenter.Broadcast(EventType.ShowWarning, "请将水果切好");
            }
            //未切的水果
            else
            {
                // A fruit that never reached the board was never charged, so it slides back to
                // startPos and fades away.
                imageSelf.raycastTarget = false;
                transform.DOMove(startPos, 0.3f)
                    .SetEase(Ease.OutQuad)
                    .OnComplete(() =>
                    {
                        DestroyAnimation();
                    });
                EventCenter.Broadcast(EventType.ShowWarning, "请将水果切好");
            }
        }
        //放在垃圾桶上
        else if (target != null
            && target.CompareTag("TrashCan"))
        {
            //水果是未进过切割板的未切的水果
            if (status == "Normal")
            {
                // Trashing a fruit straight from the shelf still charges its price. Board fruits
                // paid when they were placed, so they are not charged here.
                GameManager.Instance.dataManager.AddPaperMoney(-price);
                GameManager.Instance.curCost += price;
            }
            DestroyAnimation();
        }
        //其他的一切情况
        else
        {
            // Uses the same return paths as the bowl branch, but without the warning.
            if (status == "OnBoard")
            {
                transform.DOMove(GameObject.Find("CuttingBoard").transform.position, 0.3f)
                    .SetEase(Ease.OutQuad)
                    .OnComplete(() =>
                    {
                        transform.SetParent(GameObject.Find("CuttingBoard").transform);
                        transform.SetAsFirstSibling();
                    });
            }
            else
            {
                imageSelf.raycastTarget = false;
                transform.DOMove(startPos, 0.3f)
                    .SetEase(Ease.OutQuad)
                    .OnComplete(() =>
                    {
                        DestroyAnimation();
                    });
            }
        }
    }
    //水果摧毁动画
    protected void DestroyAnimation()
    {
        // Blocks clicks during the 0.5 s fade. Destruction then runs OnDestroy, which drops the
        // CutFruit listener.
        imageSelf.raycastTarget = false;
        imageSelf.DOFade(0f, 0.5f)
                    .OnComplete(() =>
                    {
                        Destroy(gameObject);
                    });
    }
    //水果销毁前除去监听
    protected virtual void OnDestroy()
    {
        EventCenter.RemoveListener(EventType.CutFruit, Cut);
        EventCenter.RemoveListener<int>(EventType.Unlock, Unlock);
    }
    //切割
    public void Cut()
    {
        // Skips fruits that are already cut or not on the board, so one broadcast cuts each board
        // fruit once.
        if (isCut || status != "OnBoard")
        {
            return;
        }
        imageSelf.raycastTarget = false;
        isCut = true;
        // Fades out over 0.25 s, swaps to sprite[1] while invisible, then fades back in over 0.25
        // s.
        imageSelf.DOFade(0f, 0.25f)
                    .OnComplete(() =>
                    {
                        imageSelf.sprite = sprite[1];
                        imageSelf.SetNativeSize();
                        imageSelf.DOFade(1f, 0.25f);
                        // Expects a child named Smoke under the current parent and hides it once
                        // the fruit is cut.
                        transform.parent.Find("Smoke").gameObject.SetActive(false);
                        imageSelf.raycastTarget = true;
                    });
    }
    //支付价格
    private void PayPrice(int id)
    {
    }
    /// <summary>
    /// Settles a fruit that is still being dragged when the app pauses, the same way as a stray
    /// drop.
    /// </summary>
    protected void OnApplicationPause(bool pause)
    {
        if (onDrag)
        {
            onDrag = false;
            imageSelf.raycastTarget = true;
            if (status == "OnBoard")
            {
                transform.DOMove(GameObject.Find("CuttingBoard").transform.position, 0.3f)
                    .SetEase(Ease.OutQuad)
                    .OnComplete(() =>
                    {
                        transform.SetParent(GameObject.Find("CuttingBoard").transform);
                        transform.SetAsFirstSibling();
                    });
            }
            else
            {
                imageSelf.raycastTarget = false;
                // Unlike a stray drop, the 0.5 s move and the fade start together instead of one
                // after the other.
                transform.DOMove(startPos, 0.5f);
                DestroyAnimation();
            }
        }
    }
}
