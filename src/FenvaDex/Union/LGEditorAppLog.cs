using System.Collections.Generic;

namespace FenvaDex.Union
{
    public class LGEditorAppLog : LGAbsApplog
    {
        public override void Android_Flush()
        {
        }

        public override void SetUserUniqueID(string id)
        {
        }

        public override void SetHeaderInfo(Dictionary<string, object> custom)
        {
        }

        /// <summary>
        /// Returns an empty string rather than defaultValue, so editor code reading a config value
        /// sees empty text instead of its own fallback.
        /// </summary>
        public override string GetAbConfig(string key, string defaultValue)
        {
            return string.Empty;
        }

        public override void OnEventV3(string label, string paramJson)
        {
        }

        /// <summary>
        /// The ID getters all return string.Empty and never null, so callers that only check for
        /// null will treat these IDs as present.
        /// </summary>
        public override string GetDid()
        {
            return string.Empty;
        }

        public override string GetUdid()
        {
            return string.Empty;
        }

        public override string GetIid()
        {
            return string.Empty;
        }

        public override string GetSsid()
        {
            return string.Empty;
        }

        public override string GetUserUniqueID()
        {
            return string.Empty;
        }

        public override string GetClientUdid()
        {
            return string.Empty;
        }

        public override string GetOpenUdid()
        {
            return string.Empty;
        }

        public override void SetCommonHeader(string key, string value)
        {
        }

        public override void RemoveCommonHeader(string key)
        {
        }

        public override void SetChannel(string value)
        {
        }

        public override void SetZoneID(string value)
        {
        }

        public override void SetServerID(string value)
        {
        }

        public override void SetSdkOpenId(string value)
        {
        }

        public override void SetUserType(string value)
        {
        }

        public override void SetRoleID(string value)
        {
        }

        public override void SetUserLevel(string value)
        {
        }

        /// <summary>
        /// Nothing to release, since this class holds no native object.
        /// </summary>
        public override void Dispose()
        {
        }
    }
}
