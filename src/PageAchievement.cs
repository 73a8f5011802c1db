/*
 * Fills the achievement list and orders it on screen by completion ratio. Awake gets the
 * achievement data from the task manager and creates one item per key. Only items whose current
 * status has a target are added to itemList, so only those are reordered. Sorting then moves each
 * item to the top of the content in turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PageAchievement : MonoBehaviour
{
    IDictionary jd;
    Transform content;
    Dictionary<AchievementItem, int> itemTable;
    public List<AchievementItem> itemList;
    private void Awake()
    {
        itemTable = new Dictionary<AchievementItem, int>();
        jd = GameManager.Instance.taskManager.achievementJd;
        content = transform.Find("Viewport/Content");
        InitItem();
    }

    private void InitItem()
    {
        itemList = new List<AchievementItem>();
        foreach (var key in jd.Keys)
        {
            int id = int.Parse((string)key);
            AchievementItem item = Instantiate(GameManager.Instance.uiManager.uiPrefabs["AchievementItem"], content).GetComponent<AchievementItem>();
            // The target key is "id_status", so the status for an id must exist or the lookup
            // throws.
            if (GameManager.Instance.taskManager.achievementTarget.ContainsKey(id + "_" + GameManager.Instance.taskManager.achievementStatus[id]))
            {
                itemList.Add(item);
            }
            item.SetInfo(id,this);
            itemTable.Add(item, id);
        }
        SortAchievement();
    }

    public void SortAchievement()
    {
        itemList.Sort((x, y) => {
            // The float casts keep the division from truncating: 3 of 4 gives 0.75, not 0.
            float xprocess =
            (float)GameManager.Instance.taskManager.achievementProcess[itemTable[x]] /
            (float)GameManager.Instance.taskManager.achievementTarget[itemTable[x] + "_" + GameManager.Instance.taskManager.achievementStatus[itemTable[x]]];
            float yprocess =
            (float)GameManager.Instance.taskManager.achievementProcess[itemTable[y]] /
            (float)GameManager.Instance.taskManager.achievementTarget[itemTable[y] + "_" + GameManager.Instance.taskManager.achievementStatus[itemTable[y]]];
            if (xprocess == yprocess)
                return itemTable[y].CompareTo(itemTable[x]);
            return xprocess.CompareTo(yprocess);
        });
        // Each item moved to the top pushes the earlier ones down, so the display reverses the
        // list. Ratios 0.5 (id 3), 1.0 (id 1) and 0.5 (id 2) sort to 3, 2, 1 and show as 1, 2, 3.
        // Items left out of itemList end up below them.
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].transform.SetAsFirstSibling();
        }
    }
}
