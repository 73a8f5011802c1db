/// <summary>
/// A story NPC that adds no behaviour to what StoryNPC provides.
/// </summary>
public class Alpaca : StoryNPC
{
}
