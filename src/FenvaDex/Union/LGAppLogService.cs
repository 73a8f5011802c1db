using System;
using System.Collections.Generic;

namespace FenvaDex.Union
{
    public class LGAppLogService : Singeton<LGAppLogService>
    {
        private LGAbsApplog _lgAbsApplog;

        public LGAppLogService()
        {
#if UNITY_EDITOR
        _lgAbsApplog = new LGEditorAppLog();
#elif UNITY_ANDROID
        _lgAbsApplog = new LGAndroidAppLog();
#elif UNITY_IPHONE
#endif
        }

        public void Android_Flush()
        {
            if (_lgAbsApplog != null)
            {
                _lgAbsApplog.Android_Flush();
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void SetUserUniqueID(string id)
        {
            if (_lgAbsApplog != null)
            {
                _lgAbsApplog.SetUserUniqueID(id);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void SetHeaderInfo(Dictionary<string, object> custom)
        {
            if (_lgAbsApplog != null)
            {
                _lgAbsApplog.SetHeaderInfo(custom);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public string GetAbConfig(string key, string defaultValue)
        {
            if (_lgAbsApplog != null)
            {
                return _lgAbsApplog.GetAbConfig(key, defaultValue);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void OnEventV3(string label, string paramJson)
        {
            if (_lgAbsApplog != null)
            {
                _lgAbsApplog.OnEventV3(label, paramJson);
            }
            else
            {
                throw new NotImplementedException();
            }
        }


        public string GetDid()
        {
            if (_lgAbsApplog != null)
            {
                return _lgAbsApplog.GetDid();
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public string GetUdid()
        {
            if (_lgAbsApplog != null)
            {
                return _lgAbsApplog.GetUdid();
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public string GetIid()
        {
            if (_lgAbsApplog != null)
            {
                return _lgAbsApplog.GetIid();
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public string GetSsid()
        {
            if (_lgAbsApplog != null)
            {
                return _lgAbsApplog.GetSsid();
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public string GetUserUniqueID()
        {
            if (_lgAbsApplog != null)
            {
                return _lgAbsApplog.GetUserUniqueID();
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public string GetClientUdid()
        {
            if (_lgAbsApplog != null)
            {
                return _lgAbsApplog.GetClientUdid();
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public string GetOpenUdid()
        {
            if (_lgAbsApplog != null)
            {
                return _lgAbsApplog.GetOpenUdid();
            }
            else
            {
                throw new NotImplementedException();
            }
        }


        public void SetCommonHeader(string key, string value)
        {
            if (_lgAbsApplog != null)
            {
                _lgAbsApplog.SetCommonHeader(key, value);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void RemoveCommonHeader(string key)
        {
            if (_lgAbsApplog != null)
            {
                _lgAbsApplog.RemoveCommonHeader(key);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void SetChannel(string value)
        {
            if (_lgAbsApplog != null)
            {
                _lgAbsApplog.SetChannel(value);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void SetZoneID(string value)
        {
            if (_lgAbsApplog != null)
            {
                _lgAbsApplog.SetZoneID(value);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void SetServerID(string value)
        {
            if (_lgAbsApplog != null)
            {
                _lgAbsApplog.SetServerID(value);
            }
            else
            {
                throw new NotImplementedException();
            }
        }
        public void SetSdkOpenId(string value)
        {
            if (_lgAbsApplog != null)
            {
                _lgAbsApplog.SetSdkOpenId(value);
            }
            else
            {
                throw new NotImplementedException();
            }
        }
        public void SetUserType(string value)
        {
            if (_lgAbsApplog != null)
            {
                _lgAbsApplog.SetUserType(value);
            }
            else
            {
                throw new NotImplementedException();
            }
        }
        public void SetRoleID(string value)
        {
            if (_lgAbsApplog != null)
            {
                _lgAbsApplog.SetRoleID(value);
            }
            else
            {
                throw new NotImplementedException();
            }
        }
        public void SetUserLevel(string value)
        {
            if (_lgAbsApplog != null)
            {
                _lgAbsApplog.SetUserLevel(value);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void Dispose()
        {
            if (_lgAbsApplog != null)
            {
                _lgAbsApplog.Dispose();
            }
            else
            {
                throw new NotImplementedException();
            }
        }

       
    }
}
