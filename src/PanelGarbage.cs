/*
 * Spawns garbage objects into this panel's child slots and reuses objects from a static pool that
 * all instances share. Awake collects the children as slots, recreates the saved garbage count and
 * starts a spawning coroutine. It also subscribes to MakeJuice so the per-customer counter resets.
 * The index field separates instances: it decides which one restores saved garbage, delays
 * instance 1 by 100 s and limits the first-time guide to instance 0. Spawning is capped by the
 * size of GameManager.garbageList and by 10 per customer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelGarbage : MonoBehaviour
{
    public int index;

    //静态垃圾池
    public static List<GameObject> garbagePool = new List<GameObject>();
    /// <summary>
    /// Each child of this panel is a possible spawn point, and new garbage is placed at a random
    /// one.
    /// </summary>
    List<Transform> garbageSlots;
    public GameObject garbagePrefab;
    int childCount;

    // 单个ＮＰＣ 垃圾上限
    int singleNPCGarbageMax;
    // 当前ＮＰＣ 垃圾数量
    int curNPCGarbageCount;
    public GameObject guideFinger;
    private void Awake()
    {
        singleNPCGarbageMax = 10;
        curNPCGarbageCount = 0;
        garbageSlots = new List<Transform>();

        //找到子物体
        childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            garbageSlots.Add(transform.GetChild(i));
        }
        InitGarbage();

        StartCoroutine(CreateGarbage());
        // Each MakeJuice event lets the current customer produce up to 10 more pieces of garbage.
        EventCenter.AddListener(EventType.MakeJuice, new CallBack(()=> {
            curNPCGarbageCount = 0;
        }));
    }

    void InitGarbage()
    {
        int garbageCount = GameManager.Instance.dataManager.GetInt("garbageCount", 0);
        for (int i = 0; i < garbageCount; i++)
        {
            // The right side is the same on every pass, so only the instance whose index equals
            // the saved count's parity restores anything. For example, a saved count of 5 gives 5
            // % 2 = 1, so instance 1 restores up to 5 pieces and instance 0 restores none.
            if (index == garbageCount % 2 && GameManager.Instance.garbageList.Count < 30)
            {
                int spawnIndex = UnityEngine.Random.Range(0, childCount);
                if (garbagePool.Count == 0)
                {
                    Instantiate(garbagePrefab, garbageSlots[spawnIndex]);
                }
                else
                {
                    GameObject go = garbagePool[0];
                    // A pooled object that Unity has destroyed compares equal to null. In that
                    // case a new object is instantiated and the whole pool is cleared.
                    if (go == null)
                    {
                        Instantiate(garbagePrefab, garbageSlots[spawnIndex]);
                        garbagePool.Clear();
                    }
                    else
                    {
                        garbagePool.Remove(go);
                        go.transform.SetParent(garbageSlots[spawnIndex]);
                        go.transform.localPosition = Vector3.zero;
                        go.SetActive(true);
                    }
                }
            }
        }

        // This saves the size of garbageList, not the number of objects spawned in this loop.
        GameManager.Instance.dataManager.SetInt("garbageCount", GameManager.Instance.garbageList.Count);
    }

    IEnumerator CreateGarbage()
    {
        // Instance 1 starts its loop 100 s after instance 0.
        if (index == 1)
        {
            yield return new WaitForSeconds(100);
        }

        // Nothing spawns through this loop while the game day is 1.
        yield return new WaitWhile(() => GameManager.Instance.dataManager.gameDay == 1);

        // These wait objects are created once and reused on every pass of the loop.
        WaitForSeconds waitForSeconds = new WaitForSeconds(120);
        WaitUntil waitUntilMakeJuice = new WaitUntil(() => GameManager.Instance.gameStatus == GameStatus.MakeJuice);
        while (true)
        {
            // Each pass first waits until the game status is MakeJuice. If it already is, this
            // continues in the same frame.
            yield return waitUntilMakeJuice;

            // A one-time tutorial. Only instance 0 runs it, and only while the "garbageGuide" flag
            // is 0. It instantiates one extra piece without using the pool or the counters, shows
            // a hint and highlights the piece.
            if (GameManager.Instance.dataManager.GetInt("garbageGuide", 0) == 0 && index == 0)
            {
                yield return new WaitForSeconds(0.5f);
                int spawnIndex = UnityEngine.Random.Range(0, childCount);
                Transform trans = Instantiate(garbagePrefab, garbageSlots[spawnIndex]).transform;

                GameManager.Instance.guideManager.ShowText("点击桌面上的垃圾，及时清理！");
                GameManager.Instance.dataManager.SetInt("garbageGuide", 1);
                GameManager.Instance.guideManager.Highlight(trans);
            }

            // After the 120 s wait, the status is not checked again before spawning.
            yield return waitForSeconds;

            //控制桌面上垃圾的数量
            if (GameManager.Instance.garbageList.Count < 30 && curNPCGarbageCount < singleNPCGarbageMax)
            {
                // This is reached only while the total is under 30 and the customer's count is
                // under 10. After 10 spawns with no MakeJuice event, later passes still wait but
                // spawn nothing.
                int spawnIndex = UnityEngine.Random.Range(0, childCount);
                if (garbagePool.Count == 0)
                {
                    Instantiate(garbagePrefab, garbageSlots[spawnIndex]);
                }
                else
                {
                    GameObject go = garbagePool[0];
                    if (go == null)
                    {
                        Instantiate(garbagePrefab, garbageSlots[spawnIndex]);
                        garbagePool.Clear();
                    }
                    else
                    {
                        garbagePool.Remove(go);
                        go.transform.SetParent(garbageSlots[spawnIndex]);
                        go.transform.localPosition = Vector3.zero;
                        go.SetActive(true);
                    }
                }
                curNPCGarbageCount += 1;
                GameManager.Instance.dataManager.SetInt("garbageCount", GameManager.Instance.garbageList.Count);
            }
        }
    }

}
