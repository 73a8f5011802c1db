/// <summary>
/// Contract for a timed battle: StartBattle gives hit points and duration, each BattleHit reports
/// damage, the assistant number and luck, and then BattlePlayerWin or BattlePlayerLose reports
/// which side won.
/// </summary>
public interface IBattle
{
    /// <summary>
    /// Battle开始
    /// </summary>
    /// <param name="hp">生命值</param>
    /// <param name="time">Battle时间</param>
    void StartBattle(int hp,int time);
    /// <summary>
    /// Battle中打了一次
    /// </summary>
    /// <param name="damage">伤害值</param>
    /// <param name="assistantID">助理编号</param>
    /// <param name="luck">幸运值</param>
    void BattleHit(int damage,int assistantID,int luck);
    /// <summary>
    /// Battle玩家获胜
    /// </summary>
    void BattlePlayerWin();
    /// <summary>
    /// Battle玩家失败
    /// </summary>
    void BattlePlayerLose();
}
