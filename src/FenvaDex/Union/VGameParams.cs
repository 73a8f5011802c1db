/*
 * Holds the SDK's core and account settings as a serializable Unity asset, with each field tagged
 * by InspectorGameParams so it can be labelled in an inspector and tied to a native resource key.
 * Path constants place the asset under a Resources folder. Defaults suit a debug build: debug mode
 * is on and login is off. The two enums define the allowed permission and login choices.
 */
namespace FenvaDex.Union
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Fields below pair a setting with a native key. Android_Is_Debug_Mode maps to lg_debug_switch
    /// and defaults to true, so a release build needs it set to false. SecretKey is tagged for the
    /// Editor platform and has an empty key. Android_Login_Mode and the two guest-login fields are
    /// the controller switches. If these values are written with XmlUtils.InsertKeyValue,
    /// WINDOW_LOGIN becomes an integer element with text 2, NO_LOGIN becomes -1, and bools become
    /// lowercase true or false.
    /// </summary>
    public class VGameParams : ScriptableObject
    {
        /// <summary>
        /// Each name except NONE matches an Android dangerous-permission name; by default
        /// Android_DynamicPermissions lists five of them, covering phone state, both storage
        /// permissions and both location permissions.
        /// </summary>
        public enum AndroidDangerousPermissions
        {
            READ_CALENDAR,
            WRITE_CALENDAR,
            CAMERA,

            READ_CONTACTS,
            WRITE_CONTACTS,
            GET_ACCOUNTS,

            ACCESS_FINE_LOCATION,
            ACCESS_COARSE_LOCATION,

            RECORD_AUDIO,

            READ_PHONE_STATE,
            CALL_PHONE,
            READ_CALL_LOG,
            WRITE_CALL_LOG,
            ADD_VOICEMAIL,
            USE_SIP,
            PROCESS_OUTGOING_CALLS,

            BODY_SENSORS,

            SEND_SMS,
            RECEIVE_SMS,
            READ_SMS,
            RECEIVE_WAP_PUSH,
            RECEIVE_MMS,

            //API:30 废弃
            READ_EXTERNAL_STORAGE,
            WRITE_EXTERNAL_STORAGE,

            /// <summary>
            /// An extra choice that does not correspond to any Android permission.
            /// </summary>
            NONE,
        }

        /// <summary>
        /// Editor project-relative paths; the asset file sits under a Resources folder, which is
        /// where Unity's Resources.Load can find assets by name at runtime.
        /// </summary>
        private const string VGameDir = "Assets/VGameSDK";
        private const string VGameResDir = "Assets/VGameSDK/Resources";
        private const string VGameParamsFile = "Assets/VGameSDK/Resources/VGameParams.asset";

        private static VGameParams instance;

        /// <summary>
        /// Read-only, and returns the private instance field as it stands, so the result is null
        /// whenever that field has not been set.
        /// </summary>
        public static VGameParams Instance
        {
            get { return instance; }
        }

        #region change in LGLoginView

        /// <summary>
        /// 初始化登录配置
        /// </summary>
        /// android也需要，目前是为了跨平台设计的，android目前只有显示隐私页面和不显示2个选项
        // 不要改登录方式，只允许使用UI组件给的选项，否则他们token可能有问题
        public enum LoginMode
        {
            // 不接入账号登录
            NO_LOGIN = -1,

            // 静默登录
            SILENT_LOGIN = 1,

            // 弹窗登录
            WINDOW_LOGIN = 2,
        }

        #endregion

        #region Access Core Base

        /// <summary>
        /// SDK 的 App Secret；
        /// 设置方法：设置值；
        /// </summary>
        [SerializeField, InspectorGameParams(LGEditorPlatformType.Editor, LGEditorComponentType.CoreBase,
            "Secret Key", "", false, "SDK App Secret（必填）")]
        public string SecretKey;

        /// <summary>
        /// SDK 的沙盒环境的参数；
        /// 设置方法：Debug = false / true; 默认是 true ；
        /// </summary>
        [SerializeField, InspectorGameParams(LGEditorPlatformType.Android, LGEditorComponentType.CoreBase,
        "Android_Is_Debug_Mode", "lg_debug_switch", false, "是否 Debug 模式，debug=true时，沙盒环境开启。debug=false时，沙盒环境关闭。出正式包时需要设置为false")]
        public bool Android_Is_Debug_Mode = true;

        /// <summary>
        /// SDK 的渠道号，静态参数
        /// 设置方法：Android_Channel = "vapp"；
        /// </summary>
        [SerializeField, InspectorGameParams(LGEditorPlatformType.Android, LGEditorComponentType.CoreBase,
            "Android_Channel", "lg_app_channel", false, "对应 Android 端渠道信息，摸摸鱼渠道应为：vapp,（必填）")]
        public string Android_Channel = "vapp";

        /// <summary>
        /// 对应开放平台的游戏应用名称，静态参数
        /// 设置方法：原生设置。表示游戏的应用包名，用于中控后台展示。
        /// </summary>
        [SerializeField, InspectorGameParams(LGEditorPlatformType.Android, LGEditorComponentType.CoreBase,
            "Android_AppName", "lg_app_name", false, "对应开放平台的游戏应用名称,（必填）")]
        public string Android_AppName;

        /// <summary>
        /// Android 端动态权限的请求
        /// 说明：
        /// 1. 如果游戏没有自己特有的权限，此处可以不用添加权限，SDK默认会申请以下权限。
        /// 2. 如果游戏有自己特有的权限，我们建议添加以下权限，可以让广告投放更精准。
        /// </summary>
        [SerializeField, InspectorGameParams(LGEditorPlatformType.Android, LGEditorComponentType.CoreBase,
            "Android_DynamicPermissions", "lg_permission_request", false, "动态权限（选填）\n 说明：\n -----1. 如果游戏没有自己特有的权限，此处可以不用添加权限，SDK默认会申请以下权限。\n -----2. 如果游戏有自己特有的权限，我们建议添加以下权限，可以让广告投放更精准。\n AndroidDangerousPermissions.READ_PHONE_STATE\n AndroidDangerousPermissions.WRITE_EXTERNAL_STORAGE\n AndroidDangerousPermissions.READ_EXTERNAL_STORAGE\n AndroidDangerousPermissions.ACCESS_COARSE_LOCATION\n AndroidDangerousPermissions.ACCESS_FINE_LOCATION")]
        public List<AndroidDangerousPermissions> Android_DynamicPermissions = new List<AndroidDangerousPermissions>()
        {
            AndroidDangerousPermissions.READ_PHONE_STATE,
            AndroidDangerousPermissions.READ_EXTERNAL_STORAGE,
            AndroidDangerousPermissions.WRITE_EXTERNAL_STORAGE,
            AndroidDangerousPermissions.ACCESS_FINE_LOCATION,
            AndroidDangerousPermissions.ACCESS_COARSE_LOCATION,
        };

        #endregion

        #region Access Account

        /// <summary>
        /// 账号系统的配置
        /// </summary>
        [SerializeField, InspectorGameParams(LGEditorPlatformType.Android, LGEditorComponentType.Account,
            "Android_Login_Mode", "lg_account_login_mode", 
            true, "登录模式选择（NO_LOGIN 表示不接入账号登录；SILENT_LOGIN 表示静默登录；WINDOW_LOGIN 表示弹窗登录）")]
        public LoginMode Android_Login_Mode = LoginMode.NO_LOGIN;

        /// <summary>
        /// 静默登录失败后是否弹toast
        /// </summary>
        [SerializeField, InspectorGameParams(LGEditorPlatformType.Android, LGEditorComponentType.Account,
            "Android_Silent_Login_Fail_Show_Toast", "lg_account_silent_login_fail_show_toast_switch", false, "静默登录失败后是否弹 toast 提示")]
        public bool Android_Silent_Login_Fail_Show_Toast = true;

        /// <summary>
        /// 是否使用昵称体系
        /// </summary>
        [SerializeField, InspectorGameParams(LGEditorPlatformType.Android, LGEditorComponentType.Account,
            "Android_NickNameSystemEnabled", "lg_account_nick_name_system_switch", false, "是否使用昵称体系")]
        public bool Android_Use_Nick_System = true;

        /// <summary>
        /// 游客登录开关
        /// </summary>
        [SerializeField, InspectorGameParams(LGEditorPlatformType.Android, LGEditorComponentType.Account,
            "Android_GuestLoginEnabled", "lg_account_guest_login_switch", true, "CP是否允许游客登录")]
        public bool Android_Guest_Login_Switch;

        /// <summary>
        /// 登录弹窗面板是否展示游客登录按钮
        /// </summary>
        [SerializeField, InspectorGameParams(LGEditorPlatformType.Android, LGEditorComponentType.Account,
            "Android_CanShowGuestLoginButton", "lg_account_can_show_guest_login_button", true, "登录弹窗面板是否展示游客登录按钮")]
        public bool Android_Can_Show_Guest_Login_Button = true;

        #endregion
    }
}
