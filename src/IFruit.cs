/// <summary>
/// 水果接口
/// </summary>
public interface IFruit
{
    /// <summary>
    /// 水果被切
    /// </summary>
    void Cut();
}
