/// <summary>
/// 系数类型
/// </summary>
public enum MulType
{
    /// <summary>
    /// No values are given, so members count from 0 in declaration order and inserting one
    /// renumbers those after it.
    /// </summary>
    PatienceSpeed,
    TipsMul,
    OpenTimeMul,
    SalesMul,
    TipsMaxMul,
    CommentMul,
    MintMul,
    CutMul,
    JuicerDurabilityMul,
}
