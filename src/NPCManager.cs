/*
 * Shares the normal and story NPC prefab collections from ResManager. It also keeps a relation
 * value for each story NPC whose StoryNPC component has havaRelation set, keyed by prefab name and
 * saved under name + "_re".
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCManager
{

    public List<GameObject> normalNPCList;
    public Dictionary<string,GameObject> storyNPCDict;
    public Dictionary<string,int> relationDict;
    

    public NPCManager()
    {
        // ResManager's lists and DataManager must be ready when this is constructed.
        normalNPCList = GameManager.Instance.resManager.normalNPCList;
        storyNPCDict = GameManager.Instance.resManager.storyNPCDict;
        relationDict = new Dictionary<string, int>();
        foreach (var v in storyNPCDict.Values)
        {
            var st = v.GetComponent<StoryNPC>();
            if (st.havaRelation)
            {
                relationDict.Add(v.name, GameManager.Instance.dataManager.GetInt(v.name+"_re", 0));
            }
        }
    }

    public void ReloadRelation()
    {
        // Iterates over a copy of the keys because the loop writes to the dictionary.
        var l = new List<string>(relationDict.Keys);
        foreach (var i in l)
        {
            relationDict[i] = GameManager.Instance.dataManager.GetInt(i+"_re", 0);
        }
    }

    public void SetRelationship(string name,int value)
    {
        // Adds the name if it is missing and saves the value at once.
        relationDict[name] = value;
        GameManager.Instance.dataManager.SetInt(name+"_re",relationDict[name]);
    }
}
