/*
 * Contract for crash and exception reporting that LGApmService forwards to; that service
 * constructs an implementation only in Android builds.
 */
using System;
using UnityEngine;

namespace FenvaDex.Union
{
    /// <summary>
    /// Apm 日志上报基础类
    /// </summary>
    public abstract class LGAbsApm : IDisposable
    {
        public abstract void ReportException(string stackTrace);
        public abstract void TriggerCrash();
        public abstract void AddApmTags(string key, string value);
        public abstract void Dispose();
    }
    
}
