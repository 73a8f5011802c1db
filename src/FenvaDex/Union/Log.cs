/*
 * Log shortcuts: D writes a debug line and E an error line to the Unity log.
 */
using UnityEngine;

namespace FenvaDex.Union
{
    public static class Log
    {
        public static void D(string msg)
        {
            Debug.Log(msg);
        }

        public static void E(string msg)
        {
            Debug.LogError(msg);
        }
    }
}
