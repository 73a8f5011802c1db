/*
 * Lets the player drag a knife onto the cutting board, or onto a fruit lying on it, and then plays
 * a timed chopping tween that broadcasts CutFruit. The equipped skin adds its bonus to the shared
 * CutMul value in dataManager.mulDict, and each cut turns that value into a stroke duration. The
 * ChangeSkin event swaps the sprite and the bonus together. A missed drop or an app pause mid-drag
 * sends the knife back to its home parent and position.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Knife : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    private GameObject cuttingBoard;
    /// <summary>
    /// Overwritten from CutMul at the start of every cut, so this initial value is never used for
    /// timing.
    /// </summary>
    private float cutTime = 2f;

    /// <summary>
    /// Captured in Start; used to put the knife back after a cut, a missed drop or a pause.
    /// </summary>
    private Vector2 startPos;
    private Transform startParent;
    private Image imageSelf;

    private bool onDrag = false;

    private int curID;

    /// <summary>
    /// Skin IDs not listed here add no bonus.
    /// </summary>
    private Dictionary<int, float> mulValueDict; // 切水果加成

    private void Awake()
    {
        InitDict();
        cuttingBoard = GameObject.FindGameObjectWithTag("CuttingBoard");
        imageSelf = GetComponent<Image>();
        EventCenter.AddListener<string, int>(EventType.ChangeSkin, ChangeSkin);
        curID = GameManager.Instance.dataManager.curSkinDict["Knife"];
        imageSelf.sprite = GameManager.Instance.resManager.GetSprite("Skin", curID.ToString());
        // Adds the starting skin's bonus once; ChangeSkin removes it again, so CutMul never counts
        // two skins.
        Equip(curID);
    }

    private void Start()
    {
        startPos = transform.localPosition;
        startParent = transform.parent;
    }

    private void InitDict()
    {
        mulValueDict = new Dictionary<int, float>()
        {
            { 111, 0f },
            { 112, 0.3f },
            { 113, 0.5f },
        };
    }

    private void ChangeSkin(string type, int id)
    {
        if (type == "Knife")
        {
            // The old bonus is removed before the new one is added, so CutMul holds only the
            // current skin's share.
            Unequip(curID);
            imageSelf.sprite = GameManager.Instance.resManager.GetSprite("Skin", id.ToString());
            curID = id;
            Equip(id);
        }
    }

    private void Equip(int id)
    {
        if (!mulValueDict.ContainsKey(id))
        {
            return;
        }
        GameManager.Instance.dataManager.mulDict[MulType.CutMul] += mulValueDict[id];
    }

    private void Unequip(int id)
    {
        if (!mulValueDict.ContainsKey(id))
        {
            return;
        }
        GameManager.Instance.dataManager.mulDict[MulType.CutMul] -= mulValueDict[id];
    }

    private void CutAnimation()
    {
        // A higher CutMul shortens every step. With CutMul at 0.5, cutTime is 2 - 1 = 1 and each
        // 0.2 * cutTime step lasts 0.2s; at 0.3 it is 1.4 and the steps last 0.28s.
        cutTime = 2 - 2 * GameManager.Instance.dataManager.mulDict[MulType.CutMul];
        // Neither the fruit nor the knife receives raycasts until the sequence ends, so neither
        // can be dragged mid-cut.
        cuttingBoard.GetComponentInChildren<FruitBase>().GetComponent<Image>().raycastTarget = false;
        imageSelf.raycastTarget = false;
        Sequence seq = DOTween.Sequence();
        seq.Append(imageSelf.DOFade(0, 0.2f * cutTime));
        seq.Append(transform.DOLocalMove(Vector3.zero, 0));
        seq.Join(transform.DORotate(new Vector3(0, 0, 45), 0));
        seq.Append(imageSelf.DOFade(1, 0.2f));
        seq.Append(transform.DORotate(new Vector3(0, 0, 105), 0.2f * cutTime).OnStart(() =>
        {
            cuttingBoard.transform.Find("Smoke").gameObject.SetActive(true);
            cuttingBoard.transform.Find("Smoke").GetComponent<Animator>().speed = cutTime / 5;
        }));
        seq.Append(transform.DORotate(new Vector3(0, 0, 45), 0.2f * cutTime));
        seq.Append(transform.DORotate(new Vector3(0, 0, 105), 0.2f * cutTime));
        seq.Append(transform.DORotate(new Vector3(0, 0, 45), 0.2f * cutTime));
        // The cut takes effect after the third downstroke, before the knife fades away.
        seq.Append(transform.DORotate(new Vector3(0, 0, 105), 0.2f * cutTime).OnComplete(() =>
        {
            EventCenter.Broadcast(EventType.CutFruit);
        }));
        seq.Append(imageSelf.DOFade(0, 0.2f * cutTime).OnComplete(() =>
        {
            // Reparents while the knife is invisible, so it reappears at home.
            transform.SetParent(startParent);
        }));
        seq.Join(transform.DORotate(new Vector3(0, 0, 0), 0.2f * cutTime));
        seq.Append(transform.DOLocalMove(startPos, 0));
        seq.Append(imageSelf.DOFade(1, 0.2f * cutTime).OnComplete(() =>
        {
            imageSelf.raycastTarget = true;
        }));
        if (GameManager.Instance.guideManager.guideStatus == 4)
        {
            GameManager.Instance.guideManager.HideFinger();
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(pos.x, pos.y, 0);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Ignoring raycasts while dragged lets the drop raycast report what lies beneath the
        // knife; moving it under CanvasGamePlay draws it on top.
        GetComponent<Image>().raycastTarget = false;
        transform.SetAsLastSibling();
        transform.SetParent(GameObject.Find("CanvasGamePlay").transform);
        onDrag = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        GameObject go = eventData.pointerCurrentRaycast.gameObject;
        GetComponent<Image>().raycastTarget = true;
        onDrag = false;
        // This is a drop on the board itself. The board must hold at least two children, Smoke
        // among them, and its fruit must be uncut.
        if (go != null && go.CompareTag("CuttingBoard") && cuttingBoard.transform.childCount >= 2 && !cuttingBoard.GetComponentInChildren<FruitBase>().isCut)
        {
            transform.SetParent(go.transform);
            CutAnimation();
        }
        else if (go != null && go.CompareTag("Fruit") && go.GetComponent<FruitBase>().status == "OnBoard" && !go.GetComponent<FruitBase>().isCut)
        {
            // This is a drop directly on an uncut fruit that lies on the board.
            transform.SetParent(GameObject.FindGameObjectWithTag("CuttingBoard").transform);
            CutAnimation();
        }
        else if (go != null && eventData.hovered.Count > 1 && eventData.hovered[eventData.hovered.Count - 2].CompareTag("CuttingBoard") && cuttingBoard.transform.childCount >= 2 && !cuttingBoard.GetComponentInChildren<FruitBase>().isCut)
        {
            // The top hit was some other object on the board, but the second-to-last hovered
            // object is the board, so it still counts as a drop on the board.
            transform.SetParent(eventData.hovered[eventData.hovered.Count - 2].transform);
            CutAnimation();
        }
        else
        {
            transform.SetParent(startParent);
            transform.localPosition = startPos;
        }
    }

    private void OnApplicationPause(bool pause)
    {
        // A pause can interrupt the drag before OnEndDrag runs, so the drag is undone here.
        if (onDrag)
        {
            onDrag = false;
            GetComponent<Image>().raycastTarget = true;
            transform.SetParent(startParent);
            transform.localPosition = startPos;
        }
    }
}
