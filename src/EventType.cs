/// <summary>
/// 事件类型
/// </summary>
public enum EventType
{
    /// <summary>
    /// 切换UI面板
    /// </summary>
    ChangePanel=0,
    /// <summary>
    /// 返回UI面板
    /// </summary>
    BackPanel=1,
    /// <summary>
    /// 切水果
    /// </summary>
    CutFruit=2,
    /// <summary>
    /// 开始营业
    /// </summary>
    Open=3,
    /// <summary>
    /// 制作果汁
    /// </summary>
    MakeJuice=4,
    /// <summary>
    /// 出餐
    /// </summary>
    Complete=5,
    /// <summary>
    /// 交付客人
    /// </summary>
    GiveJuiceToNPC=6,
    /// <summary>
    /// 纸币变化
    /// </summary>
    PaperMoneyChanged=7,
    /// <summary>
    /// 硬币变化
    /// </summary>
    CoinsChanged=8,
    /// <summary>
    /// 日期变化
    /// </summary>
    DateChanged=9,
    /// <summary>
    /// 小费变化
    /// </summary>
    TipsChanged=10,
    /// <summary>
    /// 薄荷变化
    /// </summary>
    MintChanged=11,
    /// <summary>
    /// 彩票变化
    /// </summary>
    LotteryChanged=12,
    /// <summary>
    /// 第二天
    /// </summary>
    NextDay=13,
    /// <summary>
    /// 对话按钮点击
    /// </summary>
    DialogButtonClick=14,
    /// <summary>
    /// 开始NPC谈话
    /// </summary>
    TalkStart=15,
    /// <summary>
    /// 结束NPC谈话
    /// </summary>
    TalkEnd=16,
    /// <summary>
    /// 解锁薄荷面板
    /// </summary>
    UnlockMint=17,
    /// <summary>
    /// 解锁玫瑰面板
    /// </summary>
    UnlockRose=18,
    /// <summary>
    /// 解锁特定对象
    /// </summary>
    Unlock=19,
    /// <summary>
    /// 对象换皮
    /// </summary>
    ChangeSkin=20,
    /// <summary>
    /// 修理
    /// </summary>
    Repair = 21,
    /// <summary>
    /// 成就事件
    /// </summary>
    AchievementEvent = 22,
    /// <summary>
    /// 挑战事件
    /// </summary>
    ChallengeEvent = 23,
    /// <summary>
    /// 今日签到完成
    /// </summary>
    Signed = 24,
    /// <summary>
    /// 猴子表演
    /// </summary>
    MonkeyShow = 25,
    /// <summary>
    /// 点击助理引导
    /// </summary>
    AssistantGuide = 26,
    /// <summary>
    /// 助理特性值即将改变
    /// </summary>
    BeforeAssistantSkillExChange = 27,
    /// <summary>
    /// 助理特性值发生变化
    /// </summary>
    AssistantSkillExChanged = 28,
    /// <summary>
    /// 助理健康值发生变化
    /// </summary>
    AssistantHealthChanged = 29,
    /// <summary>
    /// 助理素材库存发生变化
    /// </summary>
    AssistantPropNumChanged = 30,
    /// <summary>
    /// 助理升级
    /// </summary>
    LevelUp = 31,
    /// <summary>
    /// Battle开始
    /// </summary>
    BattleStart,
    /// <summary>
    /// NPC信息发生变化
    /// </summary>
    NPCBattleInfoChanged,
    /// <summary>
    /// Battle结束
    /// </summary>
    BattleEnd,
    /// <summary>
    /// 达成条件
    /// </summary>
    Achieve,
    /// <summary>
    /// 加载存档
    /// </summary>
    Load,
    /// <summary>
    /// 显示警告
    /// </summary>
    ShowWarning,
    /// <summary>
    /// 显示开始面板
    /// </summary>
    ShowStartPanel,
    /// <summary>
    /// 场景加载已完成
    /// </summary>
    LoadSceneIsDone,
    /// <summary>
    /// 游戏场景加载完成
    /// </summary>
    EnterGameScene
}
