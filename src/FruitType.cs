/// <summary>
/// 水果类型
/// </summary>
public enum FruitType
{
    Apple=0,
    Orange=1,
    Strawberry=2,
    Watermelon=3,
    Pineapple=4,
    Pear=5,
    Banana=6,
    Mint=7
}
/// <summary>
/// Liquid values start at 8, continuing after the last fruit value, Mint at 7.
/// </summary>
public enum LiquidType
{
    Water=8,
    Soda=9,
    Honey=10
}
