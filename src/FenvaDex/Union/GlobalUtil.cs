/*
 * Holds a process-wide debug flag that starts false and that any code may set.
 */
namespace FenvaDex.Union
{

    /// <summary>
    ///     一些全局静态数据
    /// </summary>
    public static class GlobalUtil
    {
        public static bool IsDebug { get; set; } = false;
    }

}
