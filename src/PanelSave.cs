/*
 * Lists the save files in the Save folder under the persistent data path as SaveItem entries,
 * newest first. Load, create, delete and new-game actions each go through a confirmation panel.
 * Each action shows its panel and rebinds the Yes button, so only the latest requested action runs
 * on confirmation. Creating or deleting a save rebuilds the whole list, which keeps the indexes
 * captured by the item buttons aligned with filesList. Loading and starting a new game set the
 * current save path and restart the day.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class PanelSave : MonoBehaviour
{
    public GameObject panelDeleteSave;
    public GameObject panelCreateSave;
    public GameObject panelLoadSave;
    public GameObject panelNewGame;
    private Transform transContent;

    /// <summary>
    /// filesList and listSaveItem run in parallel: entry i of each refers to the same save.
    /// </summary>
    private List<FileInfo> filesList;
    private List<SaveItem> listSaveItem;
    private void Awake()
    {
        transContent = transform.Find("Scroll/Viewport/Content");
        GetAllSave();

        Umeng.Analytics.Event("filecopy", "filecopy_open");
    }

    void GetAllSave()
    {
        listSaveItem = new List<SaveItem>();

        // GetFiles lists only files directly inside the folder and throws if the folder does not
        // exist.
        DirectoryInfo direction = new DirectoryInfo(Application.persistentDataPath + "/Save");
        FileInfo[] files = direction.GetFiles();
        filesList = new List<FileInfo>(files);
        // Comparing y to x sorts by last write time in reverse, which puts the most recently
        // written save first.
        filesList.Sort((x, y) => { return y.LastWriteTime.CompareTo(x.LastWriteTime); });

        for(int i=0;i< filesList.Count; i++)
        {
            FileInfo file = filesList[i];
            GameObject go = Instantiate(GameManager.Instance.uiManager.uiPrefabs["SaveItem"], transContent);
            SaveItem si = go.GetComponent<SaveItem>();
            listSaveItem.Add(si);

            // Copies the loop variable so each listener keeps its own index instead of the final
            // value.
            int index = i;
            si.GetComponent<Button>().onClick.AddListener(() => {
                // The path is looked up through filesList at click time, and ReloadSaves replaces
                // that list.
                LoadSave(filesList[index].FullName);
            });

            si.transform.Find("ButtonDelete").GetComponent<Button>().onClick.AddListener(() =>
            {
                DeleteSave(index);
            });
            si.SetInfo(file);
        }
    }

    void LoadSave(string path)
    {
        panelLoadSave.SetActive(true);
        Button btnYes = panelLoadSave.transform.Find("Image/ButtonYes").GetComponent<Button>();
        // Clearing the listeners first stops an earlier confirmation action from also firing.
        btnYes.onClick.RemoveAllListeners();
        btnYes.onClick.AddListener(() => 
        {
            GameManager.Instance.dataManager.curSavePath = path;
            // curSavePath is set before the restart so the restart uses the chosen file.
            GameManager.Instance.RestartToday();
        });
    }

    public void CreateSave()
    {
        // Saving is refused with a warning unless the game is in the Menu status.
        if(GameManager.Instance.gameStatus != GameStatus.Menu)
        {
            EventCenter.Broadcast(EventType.ShowWarning, "营业期间无法存档");
            return;
        }
        panelCreateSave.SetActive(true);
        Button btnYes = panelCreateSave.transform.Find("Image/ButtonYes").GetComponent<Button>();
        btnYes.onClick.RemoveAllListeners();
        btnYes.onClick.AddListener(() =>
        {
            GameManager.Instance.dataManager.Save(false);
            // The reload makes the new file appear and rebuilds the indexes.
            ReloadSaves();
            panelCreateSave.SetActive(false);
            Umeng.Analytics.Event("filecopy", "filecopy_create");
        });
    }

    public void DeleteSave(int index)
    {
        panelDeleteSave.SetActive(true);
        Button btnYes = panelDeleteSave.transform.Find("Image/ButtonYes").GetComponent<Button>();
        btnYes.onClick.RemoveAllListeners();
        btnYes.onClick.AddListener(() =>
        {
            // Deletes by index into the current filesList. The reload right after this rebuilds
            // the items with fresh indexes.
            filesList[index].Delete();
            ReloadSaves();
            panelDeleteSave.SetActive(false);
            Umeng.Analytics.Event("filecopy", "filecopy_delete");
        });
    }

    public void NewGame()
    {
        panelNewGame.SetActive(true);
        Button btnYes = panelNewGame.transform.Find("Image/ButtonYes").GetComponent<Button>();
        btnYes.onClick.RemoveAllListeners();
        btnYes.onClick.AddListener(() =>
        {
            // A new game reuses the AutoSave.json path and deletes any existing file there before
            // restarting, so no earlier data remains at that path.
            string pathAuto = Application.persistentDataPath + "/Save/AutoSave.json";
            GameManager.Instance.dataManager.curSavePath = pathAuto;

            FileInfo file = new FileInfo(pathAuto);
            if (file.Exists)
            {
                file.Delete();
            }

            GameManager.Instance.RestartToday();
            Umeng.Analytics.Event("filecopy", "filecopy_newgame");
        });
    }

    void ReloadSaves()
    {
        // Destroys every listed item before rebuilding; otherwise the instances would pile up
        // under the content transform.
        foreach(var si in listSaveItem)
        {
            Destroy(si.gameObject);
        }
        GetAllSave();
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
