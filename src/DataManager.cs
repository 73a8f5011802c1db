/*
 * Holds the player's progress in memory and persists it as JSON save files under
 * persistentDataPath/Save. The constructor reads the last-used save path from PlayerPrefs and
 * loads that file. It falls back to AutoSave.json, and on first run it builds default data
 * instead. Generic values live in three key/value dictionaries: ints, strings, and floats stored
 * as strings. The public fields are cached copies filled by InitData. The Add methods write those
 * fields back into the dictionaries and broadcast EventCenter events. Nothing reaches disk until
 * Save or AutoSave runs.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
public class DataManager {
    public int playerCoins;
    public int paperMoney;
    public int gameDay;
    public int tips;
    public int lotteryNum;
    public int todayOnSaleId;
    /// <summary>
    /// Loaded from the "juicerDurability" float key, defaulting to 100.
    /// </summary>
    public float juicerDurability;

    /// <summary>
    /// Keyed by item id. Unlock adds ids here with value 0. The save file stores the keys as
    /// strings, because JSON object keys are strings.
    /// </summary>
    public Dictionary<int, int> itemStatusTable;
    public Dictionary<string, int> curSkinDict;
    /// <summary>
    /// Rebuilt with base values in every InitData and not part of SaveClass, so any changes are
    /// reset on load.
    /// </summary>
    public Dictionary<MulType, float> mulDict;
    public Dictionary<string, AssistantData> AssistantDict;
    Dictionary<string, string> stringSaveDict;
    Dictionary<string, int> intSaveDict;
    /// <summary>
    /// Floats are stored as their ToString text and read back with float.Parse.
    /// </summary>
    Dictionary<string, string> floatSaveDict;
    /// <summary>
    /// Kept as a set in memory, written as a list to the save, and rebuilt as a set on load, so
    /// duplicates collapse.
    /// </summary>
    public HashSet<string> storyBrunchTable;
    public DateTime lastShareDate;

    /// <summary>
    /// Mirrored in PlayerPrefs under "curSavePath" so the next launch opens the same file.
    /// </summary>
    public string curSavePath;

    public DataManager() {
        // On first launch the key is absent, so this is null and LoadSave takes the AutoSave path.
        curSavePath = PlayerPrefs.GetString("curSavePath",null);
        LoadSave();
    }

    public void LoadSave() {
        string path;
        if (string.IsNullOrEmpty(curSavePath)) {
            path = Application.persistentDataPath + "/Save/AutoSave.json";
            curSavePath = path;
        } else {
            path = curSavePath;
        }
        Debug.Log(path);
        // The path is stored before the existence check. If the fallback below replaces it,
        // PlayerPrefs keeps the old value until the next Save.
        PlayerPrefs.SetString("curSavePath", curSavePath);
        FileInfo file = new FileInfo(path);
        if (!file.Exists) {
            path = Application.persistentDataPath + "/Save/AutoSave.json";
            curSavePath = path;
            file = new FileInfo(path);
        }
        // A file missing even at the AutoSave path means a first run. InitDefaultData ends by
        // autosaving, so the file exists afterwards.
        if (!file.Exists) {
            //第一次开游戏 初始化数据
            InitDefaultData();
            InitData();
            Debug.Log("InitData");
            return;
        } else {
            StreamReader reader = new StreamReader(path);
            // Only the first line is read. Save writes compact single-line JSON that always
            // contains "saveIndex"; any other line is passed through RSA.DecryptDES before
            // parsing.
            string jsonText = reader.ReadLine();
            SaveClass data;
            if (jsonText.Contains("saveIndex")) {
                data = JsonConvert.DeserializeObject<SaveClass>(jsonText);
            } else {
                data = JsonConvert.DeserializeObject<SaveClass>(RSA.DecryptDES(jsonText));
            }
            //加载玩家数据
            itemStatusTable = new Dictionary<int, int>();
            // Turns the string keys from the file back into int item ids.
            foreach (string key in data.itemStatusTable.Keys) {
                itemStatusTable.Add(int.Parse(key), data.itemStatusTable[key]);
            }
            AssistantDict = data.AssistantDict;
            intSaveDict = data.intSaveDict;
            stringSaveDict = data.stringSaveDict;
            floatSaveDict = data.floatSaveDict;
            curSkinDict = data.curSkinDict;
            storyBrunchTable = new HashSet<string>();
            foreach(string storyBrunch in data.storyBrunchList) {
                storyBrunchTable.Add(storyBrunch);
            }
            reader.Close();
            reader.Dispose();

            // Assistants listed in the AssistantInfo asset but missing from the save get the same
            // level-1 defaults as InitDefaultData. Entries already in the save are left unchanged.
            var table = JsonConvert.DeserializeObject<Dictionary<string, JsonData>>(GameManager.Instance.resManager.GetTextAsset("AssistantInfo").text);
            foreach(string id in table.Keys) {
                if(!AssistantDict.ContainsKey(id)) {
                    AssistantData assistantData = new AssistantData() { level = 1, ex = 0, health = 30, tiredValue = 20, skillEx = new List<int>() { 0, 0, 0, 0, 0, 0, 0 }, skillLv = new List<int>() { 0, 0, 0, 0, 0, 0, 0 } };
                    // startSkill indexes the seven-slot skill list and must be 0–6. That skill
                    // starts at level 1, all others at 0.
                    assistantData.skillLv[int.Parse(table[id]["startSkill"].ToString())] = 1;
                    AssistantDict.Add(id, assistantData);
                }
            }
            //初始化数据
            InitData();
        }
    }

    void InitDefaultData() {
        AssistantDict = new Dictionary<string, AssistantData>();
        var infoTable = JsonConvert.DeserializeObject<Dictionary<string, JsonData>>(GameManager.Instance.resManager.GetTextAsset("AssistantInfo").text);
        foreach(string key in infoTable.Keys) {
            JsonData data = infoTable[key];
            AssistantData assistantData = new AssistantData() {
                level = 1, ex = 0, health = 30, tiredValue = 20, 
                skillEx = new List<int>() { 0, 0, 0, 0, 0, 0, 0 },
                skillLv = new List<int>() { 0, 0, 0, 0, 0, 0, 0 }
            };
            assistantData.skillLv[int.Parse(data["startSkill"].ToString())] = 1;
            AssistantDict.Add(key, assistantData);
        }

        // Every non-negative default skin id here also has an entry in itemStatusTable below.
        curSkinDict = new Dictionary<string, int> {
            { "Tablecloth",24},
            { "Pot",61},
            { "Ceiling",36},
            { "PiggyBank",51},
            { "Table",67},
            { "Wallpaper",74},
            { "Cup",90},
            { "Knife",111},
            { "Juicer",121},
            { "Pendant",-1},
            {"Cashier",400 },
            {"Flag",-1 },
            {"Assistant",-1 }
        };
        storyBrunchTable = new HashSet<string>();
        itemStatusTable = new Dictionary<int, int> {
            { 8,0},
            { 15,0},
            { 24,0},
            { 36,0},
            { 51,0},
            { 61,0},
            { 67,0},
            { 74,0},
            { 90,0},
            { 111,0},
            { 121,0},
            {130,0 },
            {400,0 }
        };
        // These must exist before the SetInt calls below and before AutoSave serializes them.
        stringSaveDict = new Dictionary<string, string>();
        intSaveDict = new Dictionary<string, int>();
        floatSaveDict = new Dictionary<string, string>();

        SetInt("playerCoins",0);
        SetInt("paperMoney",50);
        SetInt("gameDate",1);
        juicerDurability = 100;
        // Writes the first save immediately, so the next launch loads from file.
        AutoSave();
    }

    void InitData() {
        // These defaults match the values InitDefaultData writes, so keys missing from older saves
        // give the same starting values.
        playerCoins=GetInt("playerCoins",0);
        paperMoney=GetInt("paperMoney",50);
        gameDay=GetInt("gameDate",1);
        tips=GetInt("tips",0);
        lotteryNum = GetInt("lotteryNum", 3);
        juicerDurability =GetFloat("juicerDurability",100);

        // When no date is stored, DateTime.MinValue.ToString() is parsed back, giving
        // DateTime.MinValue.
        lastShareDate = DateTime.Parse(GetString("lastShareDate", DateTime.MinValue.ToString()));

        mulDict = new Dictionary<MulType, float> { 
            { MulType.PatienceSpeed, 1f} ,
            { MulType.TipsMul,0f},
            { MulType.OpenTimeMul,1f},
            { MulType.SalesMul,0f},
            { MulType.TipsMaxMul,1},
            { MulType.CommentMul,1 },
            { MulType.MintMul,1 },
            { MulType.CutMul,0 },
            { MulType.JuicerDurabilityMul,0}
        };

        // The sale item is rolled only when no value is stored under that name in any of the three
        // dictionaries. Afterwards the stored id is reused on every load.
        if (!HasKey("todayOnSaleId")) {
            RandomTodaySaleItem();
        } else {
            todayOnSaleId = GetInt("todayOnSaleId");
        }
    }

    public void AutoSave() {
        Save(true);
    }

    public void Save(bool isAuto) {
        SetFloat("juicerDurability", juicerDurability);
        SaveClass saveData = new SaveClass();
        // Item ids are converted to string keys for the JSON object; LoadSave parses them back.
        foreach(int key in itemStatusTable.Keys) {
            saveData.itemStatusTable.Add(key.ToString(), itemStatusTable[key]);
        }
        // The dictionaries are assigned by reference, not copied.
        saveData.intSaveDict = intSaveDict;
        saveData.stringSaveDict = stringSaveDict;
        saveData.floatSaveDict = floatSaveDict;
        foreach(string storyBrunch in storyBrunchTable) {
            saveData.storyBrunchList.Add(storyBrunch);
        }
        saveData.AssistantDict = AssistantDict;
        saveData.curSkinDict = curSkinDict;

        saveData.saveDate = DateTime.Now.ToString();

        if (!new DirectoryInfo(Application.persistentDataPath + "/Save").Exists) {
            Directory.CreateDirectory(Application.persistentDataPath + "/Save");
        }

        string path;
        // An autosave always overwrites AutoSave.json with saveIndex 0. A manual save takes the
        // first free Save_N.json starting at 1. For example, with Save_1 and Save_2 present it
        // writes Save_3 with saveIndex 3.
        if (isAuto) {
            saveData.saveIndex = 0;
            path = Application.persistentDataPath + "/Save/AutoSave.json";
        } else {

            int index = 1;
            while (true) {
                path = string.Format(Application.persistentDataPath + "/Save/Save_{0}.json", index);
                saveData.saveIndex = index;
                if (!new FileInfo(path).Exists) {
                    break;
                }
                index += 1;
            }
        }
        if (string.IsNullOrEmpty(path)) return;
        FileInfo file = new FileInfo(path);
        // LitJson's ToJson emits a single line containing "saveIndex", which is what LoadSave's
        // ReadLine and plain-JSON check expect. Loading uses Newtonsoft instead.
        string jsonText = JsonMapper.ToJson(saveData);
        StreamWriter writer = file.CreateText();
        writer.Write(jsonText);//写入文件
        writer.Close();//关闭写入流
        writer.Dispose();
        // The newest save, auto or manual, becomes the file loaded on the next launch.
        curSavePath = path;
        PlayerPrefs.SetString("curSavePath", curSavePath);
    }

    /// <summary>
    /// An existing entry keeps its value; a new id gets 0. The Unlock event is broadcast either
    /// way.
    /// </summary>
    public void Unlock(int id) {
        if (!itemStatusTable.ContainsKey(id)) {
            itemStatusTable.Add(id, 0);
        }
        EventCenter.Broadcast(EventType.Unlock, id);
    }

    public void ChangeSkin(string type,int id) {
        // The indexer also adds skin types that are not yet in the dictionary.
        curSkinDict[type] = id;
        EventCenter.Broadcast(EventType.ChangeSkin, type, id);
    }

    /// <summary>
    /// This and the other Add methods update the cached field and the save dictionary, but write
    /// nothing to disk.
    /// </summary>
    public void AddDay(int num) {
        gameDay += num;
        SetInt("gameDate", gameDay);
        EventCenter.Broadcast(EventType.DateChanged);
    }

    public void AddCoins(int num) {
        playerCoins+= num;
        SetInt("playerCoins", playerCoins);
        EventCenter.Broadcast(EventType.CoinsChanged);
    }

    /// <summary>
    /// Only positive amounts count toward achievement 5, so spending does not.
    /// </summary>
    public void AddPaperMoney(int num) {
        paperMoney += num;
        if(num>0)
            GameManager.Instance.taskManager.AchievementEvent(5, num);
        SetInt("paperMoney", paperMoney);
        EventCenter.Broadcast(EventType.PaperMoneyChanged);
    }

    public void AddMint(int num) {
        // Mint is item 7 and changes only if that item has an entry. The event is broadcast even
        // when nothing changed.
        if (itemStatusTable.ContainsKey(7)) {
            itemStatusTable[7] += num;
        }
        EventCenter.Broadcast(EventType.MintChanged);
    }

    public void AddItem(int id,int num) {
        if (itemStatusTable.ContainsKey(id)) {
            itemStatusTable[id] += num;
        } else {
            itemStatusTable.Add(id, num);
        }
    }

    public void AddTips(int num) {
        tips += num;
        // Caps tips at 50 × TipsMaxMul rounded half up. For example, TipsMaxMul 1.5 gives
        // (int)75.5 = 75, so 70 + 10 becomes 75.
        tips = tips > (int)(50f*mulDict[MulType.TipsMaxMul]+0.5f) ? (int)(50 * mulDict[MulType.TipsMaxMul] + 0.5f):tips;
        EventCenter.Broadcast(EventType.TipsChanged);
        SetInt("tips", tips);
    }

    public void AddLottery(int num) {
        lotteryNum += num;
        EventCenter.Broadcast(EventType.LotteryChanged);
        SetInt("lotteryNum", lotteryNum);
    }

    /// <summary>
    /// Picks a random id from StoreInfo among entries with priceType 0 or 1 and persists it.
    /// Random.Range with ints excludes the upper bound, so every index is reachable. If no entry
    /// qualifies, the indexing throws.
    /// </summary>
    public void RandomTodaySaleItem() {
        JsonData data = JsonMapper.ToObject(GameManager.Instance.resManager.GetTextAsset("StoreInfo").text);
        List<int> idList = new List<int>();
        foreach(JsonData node in data) {
            if(int.Parse(node["priceType"].ToString())==0||int.Parse(node["priceType"].ToString()) == 1) {
                idList.Add(int.Parse(node["id"].ToString()));
            }
        }
        todayOnSaleId = idList[UnityEngine.Random.Range(0, idList.Count)];
        SetInt("todayOnSaleId", todayOnSaleId);
    }

    /// <summary>
    /// Each level needs 100 + (level−1)·50 experience. Leftover experience carries over through
    /// recursion. Example: level 1 with ex 80 receives 50. It needs 20, so 30 remains and the
    /// assistant reaches level 2 with ex 0 and health refilled. The recursive call then adds 30
    /// against a threshold of 150, leaving ex 30.
    /// </summary>
    public void AddAssistantEx(int id,int num) {
        if (!AssistantDict.ContainsKey(id.ToString())||AssistantDict[id.ToString()].level>=99) {
            return;
        }
        var assistantData = AssistantDict[id.ToString()];
        if (num <= 0) {
            return;
        }
        if (num>=100+(assistantData.level-1) *50-assistantData.ex) {
            num -= (100 + (assistantData.level - 1) * 50 - assistantData.ex);
            assistantData.level++;
            // Achievement 29 receives only the levels above the highest level any assistant has
            // reached, and that maximum is then raised.
            if (assistantData.level > GetInt("assistantMaxLevel", 0)) {
                GameManager.Instance.taskManager.AchievementEvent(29, assistantData.level - GetInt("assistantMaxLevel", 0));
                SetInt("assistantMaxLevel", assistantData.level);
            }
            EventCenter.Broadcast(EventType.ShowWarning, "Level Up ↑");
            // ex must be reset before the recursive call, or the leftover would be measured
            // against stale progress.
            assistantData.ex = 0;
            // The amount equals the new level's health cap, so this refills health to full.
            AddAssistantHealth(id, 30+20*(assistantData.level-1));
            AddAssistantEx(id, num);
            EventCenter.Broadcast(EventType.LevelUp);
        } else {
            assistantData.ex += num;
        }
    }

    /// <summary>
    /// Skill levels run from 0 to 10. Experience for the assistant's starting skill counts double.
    /// Going from level 0 to 1 always costs a flat 20. After that each level needs level·20 minus
    /// stored ex. Example: the starting skill at level 0 gets 15, which doubles to 30. The first 20
    /// buys level 1, and the remaining 10 is below the threshold of 20, so skillEx becomes 10.
    /// </summary>
    public void AddAssistantSkillEx(int id,AssistantSkillType type,int num) {
        if (!AssistantDict.ContainsKey(id.ToString())) {
            return;
        }
        var assistantData = AssistantDict[id.ToString()];
        if (assistantData.skillLv[(int)type] >= 10) {
            return;
        }
        // Parses the AssistantInfo asset on every call. This throws if the id has no entry there.
        int startType = int.Parse(JsonMapper.ToObject(GameManager.Instance.resManager.GetTextAsset("AssistantInfo").text)[id.ToString()]["startSkill"].ToString());
        if (num <= 0) {
            return;
        }
        num = (int)type == startType ? num * 2 : num;//先天技能双倍获取属性
        EventCenter.Broadcast(EventType.BeforeAssistantSkillExChange);
        while (num > 0) {
            if (assistantData.skillLv[(int)type] >= 10) {
                break;
            }
            Debug.Log(num);
            if (assistantData.skillLv[(int)type] == 0) {
                // Takes the full 20 even when less remains, so num can go negative and the loop
                // ends.
                num -= 20;
                assistantData.skillLv[(int)type]++;
                GameManager.Instance.taskManager.AchievementEvent(28, 1);
                EventCenter.Broadcast(EventType.ShowWarning, "技能等级提升");
            } else if (num >= assistantData.skillLv[(int)type] * 20 - assistantData.skillEx[(int)type]) {
                num -= assistantData.skillLv[(int)type] * 20 - assistantData.skillEx[(int)type];
                assistantData.skillLv[(int)type]++;
                GameManager.Instance.taskManager.AchievementEvent(28, 1);
                EventCenter.Broadcast(EventType.ShowWarning, "技能等级提升");
                // The level is clamped to 10 and leftover experience is dropped once the loop sees
                // the cap.
                assistantData.skillLv[(int)type] = assistantData.skillLv[(int)type] > 10 ? 10 : assistantData.skillLv[(int)type];
                assistantData.skillEx[(int)type] = 0;
            } else {
                assistantData.skillEx[(int)type] += num;
                num = 0;
            }
        }
        EventCenter.Broadcast(EventType.AssistantSkillExChanged);
    }

    /// <summary>
    /// Health is capped at 30 + 20·(level−1); for example, a level-3 assistant is capped at 70.
    /// Negative amounts lower health with no floor.
    /// </summary>
    public void AddAssistantHealth(int id,int num) {
        if (!AssistantDict.ContainsKey(id.ToString())) {
            return;
        }
        AssistantData data = AssistantDict[id.ToString()];
        if (data.health + num > 30 + 20* (data.level - 1)) {
            data.health = 30 + 20 * (data.level - 1);
        } else {
            data.health += num;
        }
        EventCenter.Broadcast(EventType.AssistantHealthChanged);
    }

    /// <summary>
    /// Returns 0 for a missing key. The overloads below return null for strings and 0 for floats,
    /// or the given default.
    /// </summary>
    public int GetInt(string key) {
        int value = 0;
        if (intSaveDict.ContainsKey(key)) {
            value = intSaveDict[key];
        }
        return value;
    }

    public int GetInt(string key,int defaultValue) {
        if (intSaveDict.ContainsKey(key)) {
            return intSaveDict[key];
        }
        return defaultValue;
    }

    public string GetString(string key) {
        string value = null;
        if (stringSaveDict.ContainsKey(key)) {
            value= stringSaveDict[key];
        }
        return value;
    }

    public string GetString(string key,string defaultValue) {
        if (stringSaveDict.ContainsKey(key)) {
            return stringSaveDict[key];
        }
        return defaultValue;
    }

    public float GetFloat(string key) {
        float value = 0.0f;
        if (floatSaveDict.ContainsKey(key)) {
            value = float.Parse(floatSaveDict[key]);
        }
        return value;
    }

    public float GetFloat(string key,float defaultValue) {
        if (floatSaveDict.ContainsKey(key)) {
            return float.Parse(floatSaveDict[key]);
        }
        return defaultValue;
    }

    public void SetInt(string key,int value) {
        if (!intSaveDict.ContainsKey(key)) {
            intSaveDict.Add(key, value);
        } else {
            intSaveDict[key] = value;
        }
    }

    public void SetString(string key, string value) {
        if (!stringSaveDict.ContainsKey(key)) {
            stringSaveDict.Add(key, value);
        } else {
            stringSaveDict[key] = value;
        }
    }

    /// <summary>
    /// Stored as text and converted back with float.Parse in GetFloat.
    /// </summary>
    public void SetFloat(string key, float value) {
        if (!floatSaveDict.ContainsKey(key)) {
            floatSaveDict.Add(key, value.ToString());
        } else {
            floatSaveDict[key] = value.ToString();
        }
    }

    /// <summary>
    /// True if the key exists in any of the three dictionaries.
    /// </summary>
    public bool HasKey(string key) {
        return intSaveDict.ContainsKey(key) || stringSaveDict.ContainsKey(key) || floatSaveDict.ContainsKey(key);
    }

    public void ClearData() {
        // This also removes curSavePath (in PlayerPrefs and here) and the audio switches, and
        // AutoSave.json is deleted, so the next load builds a fresh day-1 AutoSave.json with sound on.
        PlayerPrefs.DeleteAll();
        curSavePath = null;
        File.Delete(Application.persistentDataPath + "/Save/AutoSave.json");
        Umeng.Analytics.Event("clear_data");
        GameManager.Instance.RestartToday();
    }
}

/// <summary>
/// skillLv and skillEx are seven-slot lists indexed by an AssistantSkillType cast to int. ex is
/// progress toward the next level and is reset on each level-up, which is capped at 99.
/// </summary>
public class AssistantData {
    public int level;
    public int ex;
    public int health;
    public int tiredValue;
    public List<int> skillLv;
    public List<int> skillEx;
}
