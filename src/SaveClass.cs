/*
 * Holds one save slot as plain serializable data: its index, timestamp, item stock, assistant
 * data, generic string/int/float tables, skin choices and story branches. The constructor creates
 * every collection empty, so a new save can be filled without null checks.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveClass{
    //存档序号
    public int saveIndex;
    //存档时间
    public string saveDate;
    //基础物品的库存
    public Dictionary<string, int> itemStatusTable;
    //助手的数据
    public Dictionary<string, AssistantData> AssistantDict;
    //文本信息存档
    public Dictionary<string, string> stringSaveDict;
    //数字型数据存档
    public Dictionary<string, int> intSaveDict;
    //浮点型数据存档
    public Dictionary<string, string> floatSaveDict;
    //当前服饰选择
    public Dictionary<string, int> curSkinDict;
    //剧情分支
    public List<string> storyBrunchList;

    public SaveClass(){
        itemStatusTable = new Dictionary<string, int>();
        AssistantDict = new Dictionary<string, AssistantData>();
        stringSaveDict = new Dictionary<string, string>();
        intSaveDict = new Dictionary<string, int>();
        // Values in this table are strings, so callers must convert them to and from float.
        floatSaveDict = new Dictionary<string, string>();
        curSkinDict = new Dictionary<string, int>();
        storyBrunchList = new List<string>();
    }
}
