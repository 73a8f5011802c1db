/*
 * Holds the Java interface names for the account callbacks and a static handle to the Java account
 * class whose getAccountService method VAndroidAccount calls.
 */
using UnityEngine;

namespace FenvaDex.Union
{
    public class VAndroidAccountObjectFactory
    {
        /// <summary>
        /// The proxies in VAndroidAccount pass identical literal strings rather than these
        /// constants, so editing a name here does not change them.
        /// </summary>
        public const string Interface_Global_Login_Callback = "com.ss.union.game.sdk.account.callback.LGGlobalLoginCallback";
        public const string Interface_Query_Account_Info_Callback = "com.ss.union.game.sdk.account.callback.IQueryAccountInfoCallback";
        public const string Interface_Update_Nickname_Callback = "com.ss.union.game.sdk.account.callback.INickNameUpdate";
        public const string Interface_Unbind_Callback = "com.ss.union.game.sdk.account.callback.IUnbindAccountCallback";
        public const string Interface_Close_Account_Callback = "com.ss.union.game.sdk.account.callback.ICloseAccountCallback";

        public static readonly AndroidJavaClass V_SDK_Account = new AndroidJavaClass("com.ss.union.game.sdk.v.account.VGameAccount");
    }
}
