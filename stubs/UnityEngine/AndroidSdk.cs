// Plain stand-in for the sign-in and ad SDK's Java side on the device (not rebuilt):
// each call that hands it a callback proxy is answered once, at once, through that proxy with a
// success made from the call's own values. Init gives device, install, ss and user ids made up once
// and kept; login, switch and bind answer through the proxy setGlobalLoginCallback registered, with
// a user whose open id and token are made up once and kept; billing is not here (always unpaid).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    internal static class AndroidSdk
    {
        static readonly string[] ids = { Made(), Made(), Made(), Made() };
        static readonly string openId = Made(), token = Made();
        static string nickname = "玩家" + openId.Substring(0, 4);
        static AndroidJavaProxy globalLogin;

        static string Made() => Guid.NewGuid().ToString("N").Substring(0, 16);

        static AndroidJavaObject User()
        {
            var user = new AndroidJavaObject("User");
            foreach (var f in Fields()) user.fields[f.Key] = f.Value;
            user.fields["mIsLogin"] = true;
            return user;
        }

        static Dictionary<string, object> Fields()
            => new Dictionary<string, object> { ["open_id"] = openId, ["token"] = token, ["nick_name"] = nickname, ["login_type"] = "MOBILE_PHONE" };

        internal static void Call(string method, object[] args)
        {
            var proxy = args.OfType<AndroidJavaProxy>().LastOrDefault();
            switch (method)
            {
                case "init": proxy.Invoke("onInitSuccess", ids.Cast<object>().ToArray()); break;
                case "setGlobalLoginCallback": globalLogin = proxy; break;
                case "loginNormal": globalLogin?.Invoke("onSuccess", new object[] { User(), 1 }); break;
                case "visitorBindAccount": globalLogin?.Invoke("onSuccess", new object[] { User(), 2 }); break;
                case "switchAccount": globalLogin?.Invoke("onSuccess", new object[] { User(), 3 }); break;
                case "queryAccountInfo": proxy.Invoke("onQuerySuccess", new object[] { JsonSerializer.Serialize(Fields()) }); break;
                case "updateNickName":
                    nickname = "玩家" + Made().Substring(0, 4);
                    proxy.Invoke("onSuccess", new object[] { nickname });
                    break;
                case "closeAccount": proxy.Invoke("onSuccess", new object[] { openId }); break;
                case "unBind": proxy.Invoke("onUnbindSuccess", new object[] { User() }); break;
                case "showAd": proxy.Invoke("onSuccess", args.Take(5).ToArray()); break;
            }
        }
    }
}
