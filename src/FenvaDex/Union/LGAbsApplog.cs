using System;
using System.Collections.Generic;

namespace FenvaDex.Union
{
    /// <summary>
    /// APPlog 日志上报基础类
    /// </summary>
    public abstract class LGAbsApplog : IDisposable
    {
        public abstract void Android_Flush();

        public abstract void SetUserUniqueID(string id);

        public abstract void SetHeaderInfo(Dictionary<string, object> custom);

        public abstract string GetAbConfig(string key, string defaultValue);

        public abstract void OnEventV3(string label, string paramJson);

        public abstract string GetDid();

        public abstract string GetUdid();

        public abstract string GetIid();
        public abstract string GetSsid();

        public abstract string GetUserUniqueID();

        public abstract string GetClientUdid();

        public abstract string GetOpenUdid();

        public abstract void SetCommonHeader(string key, string value);

        public abstract void RemoveCommonHeader(string key);

        public abstract void SetChannel(string value);

        public abstract void SetZoneID(string value);

        public abstract void SetServerID(string value);

        public abstract void SetSdkOpenId(string value);

        public abstract void SetUserType(string value);

        public abstract void SetRoleID(string value);

        public abstract void SetUserLevel(string value);

        public abstract void Dispose();
    }
}
