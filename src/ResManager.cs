/*
 * Loads NPC prefabs, audio clips, sprite atlases and text assets from Resources in four timed
 * steps, run as a coroutine on GameManager as soon as the object is constructed. After each step
 * it broadcasts a Load progress fraction (0.1, 0.25, 0.6, 0.8, 1), and when all steps are done it
 * calls GameManager.OnResLoadFinish. Every table is keyed by asset name and stays null until its
 * step runs, so GetSprite and GetTextAsset must only be used after loading finishes. Both lookups
 * return null for an unknown name instead of throwing.
 */
using FenvaDex.Union;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

public class ResManager{
    //所有NPC预制体
    public List<GameObject> normalNPCList;
    //所有剧情NPC预制体
    public Dictionary<string, GameObject> storyNPCDict;
    //所有音频
    public Dictionary<string, AudioClip> audioDict;
    //所有图集
    public Dictionary<string, SpriteAtlas> atlasDict;
    //所有文本文件
    public Dictionary<string, TextAsset> textAssetDict;

    public ResManager(){
        GameManager.Instance.HelpStartCoroutine(LoadRes());
    }

    IEnumerator LoadRes(){
        EventCenter.Broadcast(EventType.Load, 0.1f);
        // The pauses give the loading screen time to show each value: five 0.2 s waits plus four
        // 0.05 s waits make the sequence last at least 1.0 + 0.2 = 1.2 s.
        var wait = new WaitForSeconds(0.2f);
        var min = new WaitForSeconds(0.05f);
        //加载NPC
        yield return wait;
        LoadNPC();
        yield return min;
        EventCenter.Broadcast(EventType.Load, 0.25f);

        //加载音频
        yield return wait;
        LoadAudio();
        yield return min;
        EventCenter.Broadcast(EventType.Load, 0.6f);

        //加载图集
        yield return wait;
        LoadAtlas();
        yield return min;
        EventCenter.Broadcast(EventType.Load, 0.8f);

        //加载文本文件
        yield return wait;
        LoadTextAsset();
        yield return min;
        EventCenter.Broadcast(EventType.Load, 1f);

        yield return wait;

        // Called only after every table is filled, so code started from here can use all the
        // lookups.
        GameManager.Instance.OnResLoadFinish();
    }

    private void LoadNPC(){
        normalNPCList = new List<GameObject>();
        storyNPCDict = new Dictionary<string, GameObject>();
        var normalNPCPrefabList = Resources.LoadAll<GameObject>("Prefabs/NormalNPC");
        var storyNPCPrefabList = Resources.LoadAll<GameObject>("Prefabs/StoryNPC");
        var kuaiBaoNPCPrefabList = Resources.LoadAll<GameObject>("Prefabs/KuaiBaoNPC");
        foreach(var item in normalNPCPrefabList){
            normalNPCList.Add(item);
        }

        // KuaiBaoNPC prefabs join the random NPC pool only on the KuaiBao channel; because
        // currentChannel starts as TapTap, they are otherwise loaded but not used.
        if(Singeton<UmengManager>.Instance.currentChannel == Channel.KuaiBao){
            foreach (var item in kuaiBaoNPCPrefabList){
                normalNPCList.Add(item);
            }
        }
        

        foreach(var item in storyNPCPrefabList){
            // Dictionary.Add throws on a duplicate key, so two prefabs with the same name in this
            // folder would stop loading; the same holds for the audio, atlas and text folders.
            storyNPCDict.Add(item.name, item);
        }
    }

    private void LoadAudio(){
        audioDict = new Dictionary<string, AudioClip>();
        var audioList = Resources.LoadAll<AudioClip>("Audio");
        foreach(var item in audioList){
            audioDict.Add(item.name, item);
        }
    }

    private void LoadAtlas(){
        atlasDict = new Dictionary<string, SpriteAtlas>();
        var atlasList = Resources.LoadAll<SpriteAtlas>("SpriteAtlas");
        foreach(var item in atlasList){
            atlasDict.Add(item.name, item);
        }
    }

    private void LoadTextAsset(){
        textAssetDict = new Dictionary<string, TextAsset>();
        var textAssetList = Resources.LoadAll<TextAsset>("TextAssets");
        foreach (var item in textAssetList){
            textAssetDict.Add(item.name, item);
        }
    }

    public Sprite GetSprite(string atlasName, string spriteName){
        if(!atlasDict.ContainsKey(atlasName)){
            return null;
        }

        // SpriteAtlas.GetSprite returns null when the atlas has no sprite with that name.
        return atlasDict[atlasName].GetSprite(spriteName);
    }

    public TextAsset GetTextAsset(string textAssetName){
        if(!textAssetDict.ContainsKey(textAssetName)){
            return null;
        }

        return textAssetDict[textAssetName];
    }
}
