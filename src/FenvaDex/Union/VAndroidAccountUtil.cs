/*
 * Converts Java account data into C# values: a Java user object into a VUser by reading its fields
 * by name, and an integer login mode into a VLoginInvokeMode.
 */
using System;
using UnityEngine;

namespace FenvaDex.Union
{
    public class VAndroidAccountUtil
    {
        public static VUser ParseAndroidObj(AndroidJavaObject androidJavaObject)
        {
            // A null Java object yields a null VUser, which the login and unbind proxies pass on
            // unchanged.
            if (androidJavaObject == null)
            {
                return null;
            }
            VUser vUser = new VUser();
            // Get reads Java fields, not getter methods, so every name here must match a field on
            // the Java object exactly.
            vUser.Token = androidJavaObject.Get<string>("token");
            vUser.OpenID = androidJavaObject.Get<string>("open_id");
            string value = androidJavaObject.Get<string>("login_type");
            // The comparison ignores case, so mobile_phone also maps to phone; a null or
            // unrecognised login_type falls through to visitor.
            if (string.Equals("MOBILE_PHONE", value, StringComparison.OrdinalIgnoreCase) || string.Equals("APP_CLOUD_MOBILE", value, StringComparison.OrdinalIgnoreCase))
            {
                vUser.LoginType = FenvaDex.Union.VLoginType.LOGIN_TYPE_PHONE;
            }
            else if (string.Equals("DOUYIN_AUTH", value, StringComparison.OrdinalIgnoreCase))
            {
                vUser.LoginType = FenvaDex.Union.VLoginType.LOGIN_TYPE_DY;
            }
            else
            {
                vUser.LoginType = FenvaDex.Union.VLoginType.LOGIN_TYPE_VISITOR;
            }
            vUser.NickName = androidJavaObject.Get<string>("nick_name");
            vUser.Avatar = androidJavaObject.Get<string>("avatar");
            vUser.IsLogin = androidJavaObject.Get<bool>("mIsLogin");
            vUser.Mobile = androidJavaObject.Get<string>("mobile");
            vUser.IsRealNameVerified = androidJavaObject.Get<bool>("is_identify_validated");
            vUser.IsAdult = androidJavaObject.Get<bool>("is_adult");
            return vUser;
        }

        /// <summary>
        /// For example, 2 gives AccountBind, while 0, 4 or any other unlisted value gives
        /// NormalLogin, the same result as 1.
        /// </summary>
        public static VLoginInvokeMode ParseLoginMode(int androidLoginMode)
        {
            switch (androidLoginMode)
            {
                case 1:
                    return VLoginInvokeMode.NormalLogin;
                case 2:
                    return VLoginInvokeMode.AccountBind;
                case 3:
                    return VLoginInvokeMode.SwitchAccount;
                default:
                    return VLoginInvokeMode.NormalLogin;
            }
        }
    }
}
