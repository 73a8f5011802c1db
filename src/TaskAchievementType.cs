/// <summary>
/// 成就类型：TaskManager.AchievementEvent 的成就id
/// </summary>
public static class TaskAchievementType
{
    /// <summary>
    /// 接待顾客
    /// </summary>
    public const int Customer = 0;
    /// <summary>
    /// 观看广告
    /// </summary>
    public const int WatchingAds = 8;
    /// <summary>
    /// 得到Jimmy的赞赏
    /// </summary>
    public const int AppreciatedJimmy = 26;
}
