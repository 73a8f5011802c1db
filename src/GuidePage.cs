/*
 * Pages through a fixed set of guide sprites and pays 5 paper money once per guide id when the
 * last page is first seen. The payout is recorded under the key id + "GuideReward", so reopening
 * the guide or paging back and forth never pays again.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuidePage : MonoBehaviour
{
    [SerializeField] private Sprite[] guideSprites;
    [SerializeField] private int id;
    /// <summary>
    /// Never reset, so a re-enabled guide shows the page it was left on.
    /// </summary>
    private int index;

    private void OnEnable()
    {
        GetComponent<Image>().sprite = guideSprites[index];
        // A one-page guide is already on its last page when shown, so it pays on enable;
        // multi-page guides pay in ChangePage instead.
        if (guideSprites.Length == 1 && GameManager.Instance.dataManager.GetInt(id + "GuideReward") == 0)
        {
            GameManager.Instance.dataManager.AddPaperMoney(5);
            GameManager.Instance.dataManager.SetInt(id + "GuideReward", 1);
        }
    }

    public void ChangePage(bool isNext)
    {
        // Bounds checks make Next on the last page and Previous on the first do nothing.
        if (isNext && index + 1 < guideSprites.Length)
        {
            index++;
            GetComponent<Image>().sprite = guideSprites[index];
            // With three sprites, reaching index 2 pays once; for id 7 the flag is stored as
            // "7GuideReward".
            if (guideSprites.Length - 1 == index && GameManager.Instance.dataManager.GetInt(id + "GuideReward")==0)
            {
                GameManager.Instance.dataManager.AddPaperMoney(5);
                GameManager.Instance.dataManager.SetInt(id + "GuideReward", 1);
            }
        }
        else if (!isNext && index - 1 >= 0)
        {
            index--;
            GetComponent<Image>().sprite = guideSprites[index];
        }
    }
}
