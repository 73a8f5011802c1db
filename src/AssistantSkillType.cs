/// <summary>
/// Assistant skill kinds, with Cook fixed at 0 and the rest numbered upward in declaration order.
/// </summary>
public enum AssistantSkillType
{
    Cook=0,
    Clean,
    Gardening,
    Machine,
    Security,
    Finance,
    Service
}
