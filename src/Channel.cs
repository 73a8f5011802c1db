/// <summary>
/// 渠道（快爆，抖音等）
/// </summary>
public enum Channel
{
    /// <summary>
    /// 快爆
    /// </summary>
    KuaiBao=0,
    /// <summary>
    /// TapTap
    /// </summary>
    TapTap=1,
    /// <summary>
    /// 陌陌鱼
    /// </summary>
    MoMoYu=2,
    /// <summary>
    /// 二三三
    /// </summary>
    ErSanSan=3
}
