/// <summary>
/// 道具类型（ItemData.type）
/// </summary>
public enum ItemType
{
}
