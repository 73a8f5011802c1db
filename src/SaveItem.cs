/*
 * Fills one save-slot row from a save file. It parses the file's first line as JSON and copies the
 * slot index, day, coins, paper money and save date into the row's text fields.
 */
using LitJson;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SaveItem : MonoBehaviour
{
    public Text textIndex;
    public Text textDay;
    public Text textDate;
    public Text textCoins;
    public Text textPaperMoney;
    public void SetInfo(FileInfo f)
    {
        string path = f.FullName;
        StreamReader sr = new StreamReader(path);
        string jsonStr = sr.ReadLine();
        sr.Dispose();
        JsonData jsonObj = JsonMapper.ToObject(jsonStr);
        textIndex.text = jsonObj["saveIndex"].ToString();
        // The day is shown as "第N天", meaning day N, using intSaveDict.gameDate.
        textDay.text = "第" + jsonObj["intSaveDict"]["gameDate"].ToString() + "天";
        textCoins.text = jsonObj["intSaveDict"]["playerCoins"].ToString();
        textPaperMoney.text = jsonObj["intSaveDict"]["paperMoney"].ToString();
        textDate.text = jsonObj["saveDate"].ToString();
        // Index 0 turns on the TextAutoSave label; for any other index that label keeps whatever
        // state the prefab gave it.
        if(int.Parse(jsonObj["saveIndex"].ToString()) == 0)
        {
            transform.Find("TextAutoSave").gameObject.SetActive(true);
        }
    }

}
