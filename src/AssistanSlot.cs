/*
 * Instantiates the equipped helper skin as a child of this slot and swaps it when a ChangeSkin
 * event arrives with type "Assistant". On day one only, the AssistantGuide event spawns the prefab
 * with id 1000 as a temporary helper. The next NextDay event removes that helper, adds 30 health
 * to id 1000, and unsubscribes both handlers.
 */
using System.Collections.Generic;
using UnityEngine;



public class AssistanSlot : MonoBehaviour
{
    public GameObject[] assistantPrefabs;

    public Dictionary<int, GameObject> assistantDict;

    private int curID;

    private GameObject guideAssistant;

    private void Awake()
    {
        assistantDict = new Dictionary<int, GameObject>();
        for (int i = 0; i < assistantPrefabs.Length; i++)
        {
            // Dictionary.Add throws if two prefabs share an id, and Equip throws for an id with no
            // prefab.
            assistantDict.Add(assistantPrefabs[i].GetComponent<AssistantBase>().id, assistantPrefabs[i]);
        }
        curID = GameManager.Instance.dataManager.curSkinDict["Assistant"];
        Equip(curID);
        EventCenter.AddListener<string,int>(EventType.ChangeSkin, ChangeAssistant);

        // These subscriptions are made only when the slot wakes on day one. ClearGuideAssistant
        // removes them, so the guide helper is cleared only once.
        if(GameManager.Instance.dataManager.gameDay == 1)
        {
            EventCenter.AddListener(EventType.AssistantGuide, CreateGuideAssistant);
            EventCenter.AddListener(EventType.NextDay, ClearGuideAssistant);
        }
    }

    private void ChangeAssistant(string type,int id)
    {
        if(type == "Assistant")
        {
            Unequip(curID);
            curID = id;
            Equip(id);
        }
    }

    private void Equip(int id)
    {
        // An id of -1 spawns nothing and leaves the slot empty.
        if(id == -1)
        {
            return;
        }
        Debug.Log(id);
        GameObject g = Instantiate(assistantDict[id], transform);
    }

    private void Unequip(int id)
    {
        // This destroys the slot's first child, which is the instance placed by Equip or
        // CreateGuideAssistant. An empty slot is left as it is.
        if( transform.childCount > 0)
            Destroy(transform.GetChild(0).gameObject);
    }

    private void CreateGuideAssistant()
    {
        guideAssistant = Instantiate(assistantDict[1000], transform);
        transform.parent.Find("ImageNoAssistant").gameObject.SetActive(false);
    }

    private void ClearGuideAssistant()
    {
        Destroy(guideAssistant);
        transform.parent.Find("ImageNoAssistant").gameObject.SetActive(curID == -1);
        GameManager.Instance.dataManager.AddAssistantHealth(1000,30);
        EventCenter.RemoveListener(EventType.AssistantGuide, CreateGuideAssistant);
        EventCenter.RemoveListener(EventType.NextDay, ClearGuideAssistant);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener<string,int>(EventType.ChangeSkin, ChangeAssistant);
        EventCenter.RemoveListener(EventType.AssistantGuide, CreateGuideAssistant);
        EventCenter.RemoveListener(EventType.NextDay, ClearGuideAssistant);
    }
}
