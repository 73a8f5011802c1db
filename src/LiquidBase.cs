/*
 * Turns each liquid on the shelf into a pourable source: a drag leaves an identical copy in the
 * slot and moves the original. A drop on an empty Juicer charges the price, fills the juicer and
 * plays a pour before the moved object is destroyed. Any other drop, or a pause mid-drag, destroys
 * it at once. Locked liquids stay hidden until an Unlock event carries their ID.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LiquidBase : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Transform parent;
    public GameObject selfPrefab;
    public LiquidType liquidType;

    public int price;

    private Image imageWaterFlow;

    private bool onDrag = false;

    private void Awake()
    {
        imageWaterFlow = transform.Find("WaterFlow").GetComponent<Image>();
        // The liquid's enum value serves as its item ID. Without an entry, the liquid starts
        // hidden and waits for Unlock.
        if (!GameManager.Instance.dataManager.itemStatusTable.ContainsKey((int)liquidType))
        {
            EventCenter.AddListener<int>(EventType.Unlock, Unlock);
            gameObject.SetActive(false);
        }
        parent = transform.parent;
    }

    private void Unlock(int id)
    {
        if (id == (int)liquidType)
        {
            gameObject.SetActive(true);
            // The listener is removed after the first match, so the liquid reacts to its own
            // unlock only once.
            EventCenter.RemoveListener<int>(EventType.Unlock, Unlock);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        onDrag = true;
        // The copy takes over the slot and the name, so the shelf still shows this liquid while
        // the original is dragged.
        Instantiate(selfPrefab, transform.position, Quaternion.identity, transform.parent).name = gameObject.name;
        GetComponent<Image>().raycastTarget = false;
        transform.SetParent(GameObject.Find("CanvasGamePlay").transform);
        // If the copy left in the slot sits under IceCreamMachine, its second child's image is
        // hidden during the drag; every ending path restores it to full alpha.
        Transform t = parent.Find(gameObject.name);
        if (t.parent.name == "IceCreamMachine")
        {
            (t.GetChild(1).GetComponent<Image>()).DOFade(0, 0);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(pos.x, pos.y, 0);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        onDrag = false;
        GameObject go = eventData.pointerCurrentRaycast.gameObject;
        GetComponent<Image>().raycastTarget = true;
        if (go != null && go.CompareTag("Juicer"))
        {
            Juicer juicer = go.GetComponent<Juicer>();
            // Only an empty juicer accepts liquid. A filled one falls through to Destroy, and
            // nothing is charged.
            if (!juicer.hasLiquid)
            {
                juicer.AddLiquid((int)liquidType);
                // Charged once per successful pour: money drops by price and curCost rises by the
                // same amount.
                GameManager.Instance.dataManager.AddPaperMoney(-price);
                GameManager.Instance.curCost += price;
                StartCoroutine(WaterFlowToJuicer(juicer));
                GameManager.Instance.audioManager.PlayEffect(GameManager.Instance.audioManager.audioDict["EffectWaterFlow"]);
                // Returning skips the Destroy below; the coroutine destroys the object after the
                // pour.
                return;
            }
        }
        Destroy(gameObject);
        Transform t = parent.Find(gameObject.name);
        if (t.parent.name == "IceCreamMachine")
        {
            (t.GetChild(1).GetComponent<Image>()).DOFade(1, 0);
        }
    }

    private IEnumerator WaterFlowToJuicer(Juicer juicer)
    {
        // The juicer stops taking drops until the pour finishes, so a second liquid can't land
        // mid-animation.
        juicer.GetComponent<Image>().raycastTarget = false;
        GetComponent<Image>().raycastTarget = false;
        Color color;
        switch (liquidType)
        {
            case LiquidType.Honey:
                color = new Vector4(0.917f, 0.639f, 0f, 1f);
                break;
            case LiquidType.Soda:
                color = new Vector4(0.455f, 0.77f, 0f, 1f);
                break;
            case LiquidType.Water:
                color = new Vector4(0.043f, 0.54f, 1, 1);
                break;
            default:
                color = Color.white;
                break;
        }
        transform.SetParent(juicer.transform);
        transform.SetAsLastSibling();
        // Adds 0.5 to each RGB channel to lighten the tint. Honey becomes (1.417, 1.139, 0.5), and
        // alpha stays 1 because the added alpha is 0.
        imageWaterFlow.color = (color + new Color(0.5f, 0.5f, 0.5f, 0));
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOMove(juicer.transform.Find("AddLiquidSlot").position, 0.15f).OnComplete(() =>
        {
            // Once the cup reaches the slot, sibling index 4 places it among the juicer's
            // children.
            transform.SetSiblingIndex(4);
        }));
        seq.Join(transform.DORotate(new Vector3(0, 0, -90), 0.15f));
        seq.Append(imageWaterFlow.DOFillAmount(1, 0.3f));
        // The tweens last 0.45s (0.15s to move and rotate, then 0.3s to fill), so the wait shows
        // the full stream for another 0.3s.
        yield return new WaitForSeconds(0.75f);
        // Guide step 9 moves on to step 10 and points at the juicer's Button.
        if (GameManager.Instance.guideManager.guideStatus == 9)
        {
            GameManager.Instance.guideManager.HideFinger();
            GameManager.Instance.guideManager.guideStatus++;
            GameManager.Instance.guideManager.Highlight(juicer.transform.Find("Button"));
            GameManager.Instance.guideManager.ShowFinger(juicer.transform.Find("Button"));
            GameManager.Instance.guideManager.ShowText("点击启动榨汁机");
        }
        juicer.GetComponent<Image>().raycastTarget = true;
        imageWaterFlow.fillAmount = 0;
        Destroy(gameObject);
        Transform t = parent.Find(gameObject.name);
        if (t.parent.name == "IceCreamMachine")
        {
            (t.GetChild(1).GetComponent<Image>()).DOFade(1, 0);
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (onDrag)
        {
            onDrag = false;
            // The slot copy already exists, so only the dragged original needs removing.
            Destroy(gameObject);
            Transform t = parent.Find(gameObject.name);
            if (t.parent.name == "IceCreamMachine")
            {
                (t.GetChild(1).GetComponent<Image>()).DOFade(1, 0);
            }
        }
    }
}
