/*
 * Fills the cup with one of three ice cream flavours for a price. Awake shows each flavour button
 * only if its item id (15, 16 or 17) is in itemStatusTable, and it listens for Unlock until all
 * three ids are present. SetIceType picks the sprite and price. StartMachine runs only when a cup
 * sits in CupSlot: it plays a fill animation and calls SetIceCream, which gives the type to the
 * Cup and charges the price.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class IceCreamMachine : MonoBehaviour
{
    //当前的冰淇淋类型
    private int curIceType;
    //价格
    private int price;
    //冰淇淋图片
    private Image imageIceCream;
    /// <summary>
    /// Indexed by the same type value that SetIceType switches on.
    /// </summary>
    [SerializeField] private Sprite[] iceCreamSprites;
    // button type
    private GameObject buttonTea, buttonOriginal, buttonStrawberry;
    public bool hasIceCream = false;
    private bool onAnimation = false;
    private void Awake()
    {
        imageIceCream = transform.Find("ImageIceCream").GetComponent<Image>();
        // Starts at type 0, price 3.
        SetIceType(0);
        buttonOriginal = transform.Find("ButtonOriginal").gameObject;
        buttonStrawberry = transform.Find("ButtonStrawberry").gameObject;
        buttonTea = transform.Find("ButtonTea").gameObject;
        buttonOriginal.SetActive(GameManager.Instance.dataManager.itemStatusTable.ContainsKey(15));
        buttonStrawberry.SetActive(GameManager.Instance.dataManager.itemStatusTable.ContainsKey(16));
        buttonTea.SetActive(GameManager.Instance.dataManager.itemStatusTable.ContainsKey(17));
        if (!GameManager.Instance.dataManager.itemStatusTable.ContainsKey(15)
            || !GameManager.Instance.dataManager.itemStatusTable.ContainsKey(16)
            || !GameManager.Instance.dataManager.itemStatusTable.ContainsKey(17))
        {
            EventCenter.AddListener<int>(EventType.Unlock, Unlock);
        }
        // Unlock sets it again when a flavour arrives later.
        hasIceCream = buttonTea.activeInHierarchy
            || buttonStrawberry.activeInHierarchy
            || buttonOriginal.activeInHierarchy;
    }
    public void SetIceType(int type)
    {
        imageIceCream.sprite = iceCreamSprites[type];
        // Example: type 1 sets price 4. A type not listed changes only the sprite and keeps the
        // previous type and price.
        switch(type)
        {
            case 0:
                curIceType = 0;
                price = 3;
                break;
            case 1:
                curIceType = 1;
                price = 4;
                break;
            case 2:
                curIceType = 2;
                price = 4;
                break;
        }
    }
    public void StartMachine()
    {
        // onAnimation blocks presses during the 1 s fill, so each fill sets and charges once.
        if (onAnimation) return;
        if (transform.Find("CupSlot").childCount <= 0) return;
        onAnimation = true;
        // Fills to full, then resets to 0 for the next run. The cup is set and paid at once, not
        // when the tween ends.
        imageIceCream.DOFillAmount(1f, 1f).OnComplete(() =>
        {
            imageIceCream.fillAmount = 0;
            onAnimation = false;
        });
        SetIceCream();
    }
    public void SetIceCream()
    {
        // Finds the cup by the scene name "Cup", not through CupSlot.
        GameObject.Find("Cup").GetComponent<Cup>().SetIceCream(curIceType);
        GameManager.Instance.dataManager.AddPaperMoney(-price);
        GameManager.Instance.curCost += price;
    }
    private void Unlock(int id)
    {
        if (id == 15)
        {
            buttonOriginal.SetActive(true);
        }
        else if (id == 16)
        {
            buttonStrawberry.SetActive(true);
        }
        else if(id == 17)
        {
            buttonTea.SetActive(true);
        }
        if (id >= 15 && id <= 17) hasIceCream = true;
        // Stops listening only once all three ids are present.
        if(GameManager.Instance.dataManager.itemStatusTable.ContainsKey(15)
            && GameManager.Instance.dataManager.itemStatusTable.ContainsKey(16)
            && GameManager.Instance.dataManager.itemStatusTable.ContainsKey(17))
        {
            EventCenter.RemoveListener<int>(EventType.Unlock, Unlock);
        }
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener<int>(EventType.Unlock, Unlock);
    }
}
