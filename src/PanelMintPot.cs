/*
 * A popup for the front-desk mint pot. It scales in during Awake and shows the pot's state in
 * Init. Each action calls the MintPot, refreshes the display, then scales the popup out and
 * destroys it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class PanelMintPot : MonoBehaviour
{


    private Transform imageBar;

    private Button buttonWater;


    private int status;

    private MintPot mintPot;

    
    private void Awake()
    {
        buttonWater = transform.Find("Image/ButtonWater").GetComponent<Button>();
        mintPot = GameObject.Find("CanvasGamePlay").transform.Find("PanelMain/FrontDesk/MintPot").GetComponent<MintPot>();

        transform.Find("Image").localScale = Vector3.zero;
        transform.Find("Image").DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
    }
    // Start is called before the first frame update
    private void Start()
    {
        Init();
    }

    private void Init()
    {
        imageBar = transform.Find("Image/ImageBar");

        //更新薄荷状态
        status = mintPot.status;
        for (var i = 0; i < 3; i++)
        {
            // The status fills the three bar segments in order: a status of 2 shows segments 0 and
            // 1 and hides segment 2.
            imageBar.GetChild(i).gameObject.SetActive(i + 1 <= status);
        }

        //是否可以取消按钮状态
        buttonWater.interactable = !mintPot.isWatered;
        //是否可以取消按钮状态
        transform.Find("Image/ButtonGetMint").gameObject.SetActive(status == 3);


    }

    public void Water()
    {
        mintPot.Water();
        Init();
        Close();
    }

    public void GetMint()
    {
        mintPot.GetMint();
        Init();
        Close();
    }


    public void SpeedUp()
    {
        // The speed-up, refresh and close run only when the rewarded ad's callback fires.
        GameManager.Instance.adManager.ShowReward(()=> {
           
            mintPot.SpeedUp();
            Init();
            Close();
            
        });
    }

    public void Close()
    {
        // Disabling this object's Button during the 0.3 s shrink stops Close from being triggered
        // again before Destroy runs.
        GetComponent<Button>().interactable = false;
        transform.Find("Image").DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(()=> {

            Destroy(gameObject);
        });
    }

}
