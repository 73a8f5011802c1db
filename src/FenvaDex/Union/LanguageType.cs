/*
 * Language choices numbered from 1, so the enum default of 0 matches neither value.
 */
namespace FenvaDex.Union
{
    public enum LanguageType
    {
        Chinese = 1,
        English = 2
    }
}
