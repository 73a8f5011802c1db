/*
 * Shows a randomly chosen gameplay tip with a fixed prefix. It picks one tip when created and a
 * fresh one each time a Load event fires.
 */
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// 文本控制，总是用来显示小贴士的文本
/// </summary>
public class TextTips : MonoBehaviour
{
    /* --------------------------- 变量 -------------------------*/
    string[] tips;
    /* --------------------------- 变量 -------------------------*/

    /* --------------------------- 函数 -------------------------*/
    void Awake()
    {
        EventCenter.AddListener<float>(EventType.Load, Refresh);
        tips = new string[] { "店员的技能升级后要到下一单才生效哦！",
                              "每个店员都有不同的初始技能，比如塞恩就是会打架啦！",
                              "桌面的垃圾如果不及时清理的话，会被管理员罚款的！",
                              "技能书可以用来升级店员的技能，共有7个技能可选择哦！",
                              "每次使用果汁材料都会消耗一定成本，一定要精打细算才能把小店经营下去",
                              "塞恩和莉莉娅其实是一对兄妹，仔细看，俩人长得是很像的",
                              "人物的命运会有多种走向",
                              "善用存档功能"};
        // The upper bound is exclusive, so n always indexes an existing tip.
        int n = Random.Range(0, tips.Length);
        GetComponent<Text>().text = "小贴士：" + tips[n];
    }

    /// <summary>
    /// The float the Load event carries is not used. Only a new tip is drawn, and the same tip can
    /// come up twice in a row.
    /// </summary>
    void Refresh(float value)
    {
        int n = Random.Range(0, tips.Length);
        GetComponent<Text>().text = "小贴士：" + tips[n];
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener<float>(EventType.Load, Refresh);
    }
    /* --------------------------- 函数 -------------------------*/

}
