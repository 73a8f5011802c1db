/// <summary>
/// 游戏状态
/// </summary>
public enum GameStatus
{
    /// <summary>
    /// Every value is explicit and runs from 0 to 10, so reordering members keeps their numbers.
    /// </summary>
    StartScene=0,
    Menu=1,
    News=2,
    RandomEvent=3,
    Rent=4,
    AdPerson=5,
    StoryNPC=6,
    Open=7,
    MakeJuice=8,
    Complete=9,
    DayEnd=10
}
