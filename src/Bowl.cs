/*
 * Lets the player fill a bowl with distinct fruit types and drag it between two table panels, into
 * the juicer, or into the trash can. AddFruit records each type once and sets bits in bowlStatus
 * that pick the bowl sprite; AddToJuicer and Clear empty the bowl and reset that mask. Start finds
 * the home slot and the same-named slot on the second panel. A bowl whose id is missing from
 * itemStatusTable stays hidden until an Unlock event carries its id.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Bowl : MonoBehaviour, IDragHandler,IBeginDragHandler,IEndDragHandler
{

    public int id;

    private Vector3 originalPos;
    public List<int> fruitsList;

    public GameObject bowlSlotPanel1, bowlSlotPanel2;

    public Sprite[] sprites;

    /// <summary>
    /// Fruit views keyed by the child names under the first child, parsed as integers. Names must
    /// be unique numbers, or Awake throws.
    /// </summary>
    private Dictionary<int, GameObject> bowlUITable;

    private bool onDrag;

    /// <summary>
    /// Bit mask of fruit groups in the bowl, from 0 to 7, used directly as the index into sprites.
    /// </summary>
    private int bowlStatus;

    private void Awake()
    {
        fruitsList = new List<int>();
        bowlUITable = new Dictionary<int, GameObject>();
        for (int i = 0; i < transform.GetChild(0).childCount; i++)
        {
            GameObject child = transform.GetChild(0).GetChild(i).gameObject;
            bowlUITable.Add(int.Parse(child.name), child);
        }
    }


    private void Start()
    {
        bowlSlotPanel1 = transform.parent.gameObject;
        // Needs the second panel's table to hold a slot with the same name as this bowl's parent.
        bowlSlotPanel2 = GameObject.Find("CanvasGamePlay").transform.Find("PanelGamePlay2/Table/" + bowlSlotPanel1.name).gameObject;
        if(!GameManager.Instance.dataManager.itemStatusTable.ContainsKey(id))
        {
            gameObject.SetActive(false);
            EventCenter.AddListener<int>(EventType.Unlock, Unlock);
        }
    }



    public void OnBeginDrag(PointerEventData eventData)
    {
        originalPos = transform.localPosition;
        // With raycasts off on the bowl, the drop raycast reports the object underneath instead of
        // the bowl itself.
        GetComponent<Image>().raycastTarget = false;
        onDrag = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(pos.x, pos.y, 0);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        onDrag = false;
        var go = eventData.pointerCurrentRaycast.gameObject;
        GetComponent<Image>().raycastTarget = true;
        // Dropping on an Edge-tagged object, or past the right screen edge, sends a non-empty bowl
        // to the second panel. An empty bowl falls through to the checks below.
        if ((go != null && go.CompareTag("Edge")) || (eventData.position.x > Screen.width && eventData.position.y < Screen.height && eventData.position.y > 0))
        {
            if(fruitsList.Count > 0)
            {
                MoveToPanel_2();
                if (GameManager.Instance.guideManager.guideStatus == 6)
                {
                    GameManager.Instance.guideManager.HideFinger();
                }
                return;
            }
            
        }
        if (go != null && go.CompareTag("Juicer"))
        {
            var juicer = go.GetComponent<Juicer>();

            // The juicer takes a bowl only when it is idle and empty. Otherwise the bowl tweens
            // back with raycasts off, so it cannot be grabbed mid-flight.
            if (juicer.status == Juicer.Status.Normal && juicer.hasFruits == false)
            {
                if (GameManager.Instance.guideManager.guideStatus == 8)
                {
                    GameManager.Instance.guideManager.HideFinger();
                }
                AddToJuicer(juicer);
                return;
            }
            GetComponent<Image>().raycastTarget = false;
            transform.DOLocalMove(originalPos, 0.3f).OnComplete(delegate {
                GetComponent<Image>().raycastTarget = true;
            });
            return;
        }
        
        else if (go != null && go.CompareTag("TrashCan") && fruitsList.Count > 0)
        {
            // Tips the bowl over 0.5 s, then clears it and snaps it upright into its home slot.
            transform.DORotate(new Vector3(0,0,180),0.5f, RotateMode.Fast).OnComplete(delegate 
            {
                Clear();
                transform.DORotate(new Vector3(0, 0, 0), 0f, RotateMode.Fast);
                transform.SetParent(bowlSlotPanel1.transform);
                transform.localPosition = new Vector3(0,0,0);
                
            });
        }
        else if(eventData.position.x < 0 && eventData.position.y < Screen.height && eventData.position.y > 0)
        {
            // Released past the left screen edge, the bowl snaps back to its home slot on the
            // first panel.
            MoveToPanel_1();
        }
        else
        {
            GetComponent<Image>().raycastTarget = false;
            transform.DOLocalMove(originalPos, 0.3f).OnComplete(delegate {
                GetComponent<Image>().raycastTarget = true;
            });
        }

        
    }



    public void AddJuice()
    {
        // Unlike the drag path, this finds the juicer by the object name Juicer, and a refused
        // bowl returns in 0.1 s.
        var juicer = GameObject.Find("Juicer").GetComponent<Juicer>();
        if (juicer.status == Juicer.Status.Normal && juicer.hasFruits == false)
        {
            if (GameManager.Instance.guideManager.guideStatus == 8)
            {
                GameManager.Instance.guideManager.HideFinger();
            }
            AddToJuicer(juicer);
            return;
        }
        GetComponent<Image>().raycastTarget = false;
        transform.DOLocalMove(originalPos, 0.1f).OnComplete(delegate {
            GetComponent<Image>().raycastTarget = true;
        });
        return;
    }

    public void MoveToPanel_2()
    {
        if(fruitsList.Count <= 0)
        {
            return;
        }
        transform.SetParent(bowlSlotPanel2.transform);
        transform.DOLocalMove(Vector3.zero, 0.5f);
    }

    public void MoveToPanel_1()
    {
        transform.SetParent(bowlSlotPanel1.transform);
        transform.localPosition = new Vector3(0,0,0);
    }

    public void AddToJuicer(Juicer juicer)
    {
        // The juicer receives the group mask before the fruits; Clear resets the mask only
        // afterwards.
        juicer.SetCutFruitsSprite(bowlStatus);
        foreach (var fruit in fruitsList)
        {
            juicer.AddFruit(fruit);
        }

        Clear();
        transform.SetParent(bowlSlotPanel1.transform);
        GetComponent<Image>().raycastTarget = false;
        transform.DOLocalMove(Vector3.zero, 0.1f).OnComplete(delegate {
            GetComponent<Image>().raycastTarget = true;
        });
    }

    public void AddFruit(int type)
    {
        // Repeated fruit types are ignored, so each type appears in the list at most once.
        if (fruitsList.Contains(type)) return;
        // Guide step 5 advances on the first fruit only. It points the finger at the Edge object
        // with a hint to drag the bowl to the next screen.
        if(GameManager.Instance.guideManager.guideStatus == 5 && fruitsList.Count == 0)
        {
            GameManager.Instance.guideManager.HideFinger();
            GameManager.Instance.guideManager.guideStatus++;
            GameManager.Instance.guideManager.ShowFinger(transform,GameObject.FindGameObjectWithTag("Edge").transform);
            GameManager.Instance.guideManager.ShowText("将碗拖动至下一个界面");
        }

        fruitsList.Add(type);

        // Types 2 and 3 share bit 0, type 7 is bit 2, and every other type is bit 1. For example,
        // adding 3 then 7 gives 1 + 4 = 5, while adding 2 after 3 leaves 1.
        int v = 0;
        if (type == 3 || type == 2) 
        {
            v = 0;
        }
        else if (type == 7) 
        {
            v = 2;
        }
        else
        {
            v = 1;
        }

        if ((bowlStatus >> v) % 2 == 0) 
        {
            bowlStatus += 1 << v;
        }

        GetComponent<Image>().sprite = sprites[bowlStatus];
        // The new fruit is drawn on top and pops in from scale 5 down to 1.
        bowlUITable[type].transform.SetAsLastSibling();
        bowlUITable[type].SetActive(true);
        bowlUITable[type].transform.localScale = new Vector3(5,5,5);
        bowlUITable[type].transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.OutCirc);
    }

    

    private void Unlock(int id)
    {
        if(this.id == id)
        {
            gameObject.SetActive(true);
            // The listener is removed once this bowl's id unlocks, so later Unlock events are
            // ignored.
            EventCenter.RemoveListener<int>(EventType.Unlock,Unlock);
        }
    }

    public void Clear()
    {
        fruitsList.Clear();
        GetComponent<Image>().sprite = sprites[0];
        foreach (var fruitView in bowlUITable.Values)
        {
            fruitView.SetActive(false);
        }
        bowlStatus = 0;
    }

    /// <summary>
    /// A drag cut off by a pause is undone by returning the bowl to where the drag began.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (onDrag)
        {
            onDrag = false;
            GetComponent<Image>().raycastTarget = false;
            transform.DOLocalMove(originalPos, 0.3f).OnComplete(delegate {
                GetComponent<Image>().raycastTarget = true;
            });
        }
    }
}
