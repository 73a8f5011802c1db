/*
 * Makes the mint a draggable item that shows the mint count from dataManager and reacts to where
 * it is dropped. On the cutting board it parks there and uses one from stock. In a bowl it is
 * added when cut and not already present; in the trash it is destroyed; anywhere else it goes
 * back. Its status, "Normal" or "OnBoard", decides whether stock was already taken and where a
 * failed drop returns it. The MintChanged listener keeps the count and draggability current.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Mint : FruitBase{
    Text textMintNum;

    protected override void Awake(){
        textMintNum = transform.Find("Image/TextMintNum").GetComponent<Text>();
        // Subscribed here and removed in OnDestroy, so a destroyed mint no longer receives count
        // updates.
        EventCenter.AddListener(EventType.MintChanged, CheckNum);

        base.Awake();
    }

    void Start(){
        CheckNum();
    }

    public override void OnBeginDrag(PointerEventData eventData){
        base.OnBeginDrag(eventData);
        // Hides the count badge only when the drag starts from stock.
        if(status == "Normal"){
            textMintNum.transform.parent.gameObject.SetActive(false);
        }
    }

    public override void OnEndDrag(PointerEventData eventData){
        Debug.Log("EndDrag");
        var target = eventData.pointerCurrentRaycast.gameObject;
        // Re-enabled at once; the paths that fly back to startPos turn it off again, so the item
        // can't be grabbed while it animates.
        imageSelf.raycastTarget = true;
        // The board accepts a mint only while it has fewer than 3 children, and only once per
        // mint. A board mint dropped on the board again falls to the last branch and snaps back.
        if(target != null && target.CompareTag("CuttingBoard") && target.transform.childCount < 3 && status != "OnBoard"){
            status = "OnBoard";
            transform.SetParent(GameObject.Find("CuttingBoard").transform);
            transform.SetAsFirstSibling();
            transform.GetComponent<RectTransform>().DOAnchorPos(Vector3.zero, 0.5f).OnComplete(() => {
            });

            // Stock is deducted when the mint lands on the board, not when the drag starts.
            GameManager.Instance.dataManager.AddMint(-1);
            GameManager.Instance.audioManager.PlayEffect(GameManager.Instance.audioManager.audioDict["EffectPu"]);
        }

        else if(target != null && target.CompareTag("Bowl")){
            var fruitList = target.GetComponent<Bowl>().fruitsList;
            // Requires a cut mint whose type the bowl doesn't already hold; a second mint of the
            // same type goes to the else branch.
            if(isCut && (!fruitList.Contains((int)type))){
                target.GetComponent<Bowl>().AddFruit((int)type);
                GameManager.Instance.audioManager.PlayEffect(GameManager.Instance.audioManager.audioDict["EffectPu"]);
                DestroyAnimation();
            }

            else{
                // A board mint the bowl rejects returns to the board instead of being destroyed,
                // and return skips the fly-back below.
                if(status == "OnBoard"){
                    transform.DOMove(GameObject.Find("CuttingBoard").transform.position, 0.3f).SetEase(Ease.InOutSine).OnComplete(() => {
                        transform.SetParent(GameObject.Find("CuttingBoard").transform);
                        transform.SetAsFirstSibling();
                    });
                    return;
                }

                imageSelf.raycastTarget = false;

                transform.DOMove(startPos, 0.3f).SetEase(Ease.InOutSine).OnComplete(() => {
                    DestroyAnimation();
                });
            }
        }
        //如果是垃圾桶
        else if(target != null && target.CompareTag("TrashCan")){
            Debug.Log("Trash");
            // Deducts only for a mint coming straight from stock, because a board mint was already
            // counted when it landed.
            if(status == "Normal"){
                GameManager.Instance.dataManager.AddMint(-1);
            }
            DestroyAnimation();
        }

        else{
            if(status == "OnBoard"){
                transform.DOMove(GameObject.Find("CuttingBoard").transform.position, 0.3f).SetEase(Ease.InOutSine).OnComplete(() => {
                    transform.SetParent(GameObject.Find("CuttingBoard").transform);
                    transform.SetAsFirstSibling();
                });
                return;
            }
            imageSelf.raycastTarget = false;
            // A stock mint dropped elsewhere flies back and is destroyed, with no change to stock.
            transform.DOMove(startPos, 0.3f).SetEase(Ease.InOutSine).OnComplete(() => {
                DestroyAnimation();
            });
        }
    }

    void CheckNum(){
        // Shows entry 7 of itemStatusTable. At zero, raycasts are turned off, so the mint on the
        // shelf can't be dragged while stock is empty; a mint already on the board keeps them.
        textMintNum.text = GameManager.Instance.dataManager.itemStatusTable[7].ToString();

        if(status == "Normal"){
            imageSelf.raycastTarget = GameManager.Instance.dataManager.itemStatusTable[7] > 0;
        }
    }

    protected override void OnDestroy(){
        EventCenter.RemoveListener(EventType.MintChanged, CheckNum);

        base.OnDestroy();
    }
}
