using System;
using UnityEngine;

namespace FenvaDex.Union
{
    public class LGApmService : Singeton<LGApmService>
    {
        private LGAbsApm _lgAbsApm;

        public LGApmService()
        {
#if UNITY_EDITOR
#elif UNITY_ANDROID
        _lgAbsApm = new LGAndroidApm();
#elif UNITY_IPHONE
#endif
        }

        public void ReportException(string stackTrace)
        {
            if (_lgAbsApm != null)
            {
                _lgAbsApm.ReportException(stackTrace);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void TriggerCrash()
        {
            if (_lgAbsApm != null)
            {
                _lgAbsApm.TriggerCrash();
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void AddApmTags(string key,string value)
        {
            if (_lgAbsApm != null)
            {
                _lgAbsApm.AddApmTags(key,value);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void Dispose()
        {
            if (_lgAbsApm != null)
            {
                _lgAbsApm.Dispose();
            }
            else
            {
                throw new NotImplementedException();
            }
        }
    }

}
