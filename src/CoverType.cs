/// <summary>
/// Cover kinds numbered 15 to 17, with decoration kinds declared beside them.
/// </summary>
public enum CoverType
{
    IceCream = 15,
    STIceCream = 16,
    TeaIceCream = 17,
}
public enum DecorationType
{
    Lemon = 11,
    Umbrella = 12,
    CupSets = 13,
    Rose = 14,
}
