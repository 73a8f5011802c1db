/*
 * Enums naming editor components and the target platforms Android, iOS and Editor.
 */
namespace FenvaDex.Union
{
    public enum LGEditorComponentType
    {
        CoreBase,
        Account,
        Pay,
        Build
    }

    public enum LGEditorPlatformType
    {
        Android,
        iOS,
        Editor
    }
}
