/*
 * Handles the settings menu items by calling the game services kit directly. Each item id maps to
 * one kit call, and ids not listed here are ignored.
 */
namespace FenvaDex.Union
{
    public class GameSettingsFunctionScript : Singeton<GameSettingsFunctionScript>
    {
        public void FunctionDispatch(string itemNameId)
        {
            if (itemNameId == "trigger_crash")
            {
                // The custom tag is added before the crash is triggered, so it is already set when
                // the crash occurs.
                VGameCore.AddApmTags("v_demo_custom_tags","custom_unity_value");
                VGameCore.TriggerCrash();
                ToastManager.Instance.ShowToast("触发崩溃成功，请到崩溃平台查看");
            }
            else if (itemNameId == "SDK_initialize")
            {
                // Init reports back through one of two callbacks. Success shows the four ids
                // carried by info, failure shows the error code and message, and both log and
                // toast the same text.
                VGameCore.Init(info =>
                {
                    string errMsg =
                        $"Init Success deviceID = {info.DeviceID}, installID = {info.InstallID}, ssID = {info.SsID}, userUniqueID = {info.UserUniqueID}";
                    Log.D(errMsg);
                    ToastManager.Instance.ShowToast(errMsg);
                }, (errorCode, errMessage) =>
                {
                    string errMsg = $"Init Fail errCode = {errorCode}, errMessage = {errMessage}";
                    Log.D(errMsg);
                    ToastManager.Instance.ShowToast(errMsg);
                });
            }
            else if (itemNameId == "user_agreement")
            {
                VGameCore.OpenUserProtocol();
            }
            else if (itemNameId == "privacy_policy")
            {
                VGameCore.OpenPrivacyProtocol();
            }
            else if (itemNameId == "open_identify_protocol")
            {
                VGameCore.OpenIdentifyProtocol();
            }
        }
    }
}
