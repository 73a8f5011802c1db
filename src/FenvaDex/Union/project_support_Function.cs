/// <summary>
/// 项目支持扩展
/// Assets/Scripts/project_support_Function.cs
/// </summary>
using FenvaDex.Union;
using System.Collections.Generic;
using UnityEngine;
using VGame.Interface;

namespace FenvaDex.Union
{
    /// <summary>
    /// 当前类在整个项目比较重要，主要是因为不同横竖屏下UI显示不一样
    /// </summary>
    public class ScreenOrentationAdapterScript : MonoBehaviour
    {
        /// <summary>
        /// 判断与手机竖屏跟图片竖屏一致
        /// </summary>
        private bool isVerticalWithScreen = true;

        /// <summary>
        /// 当前Canvas
        /// </summary>
        [Header("当前Canvas")]
        [SerializeField]
        private Canvas canvas;

        /// <summary>
        /// Runs every frame but swaps only when the orientation changes, so a steady orientation
        /// never triggers repeated swaps. Width equal to height counts as portrait. The flag starts
        /// true, so the canvas reference resolution is taken to be portrait when the scene loads.
        /// </summary>
        private void Update()
        {
            if (Screen.width > Screen.height)
            {
                //横屏
                if (isVerticalWithScreen)
                {
                    // Portrait to landscape: the axes are swapped once, for example 1080x1920
                    // becomes 1920x1080.
                    ExChangeCanvasReferenceResolutionXY();
                }
                // The flag is cleared after the swap so the next landscape frames skip the swap.
                isVerticalWithScreen = false;
            }
            else
            {
                //竖屏
                if (!isVerticalWithScreen)
                {
                    // Landscape back to portrait: the second swap restores the original axes, for
                    // example 1920x1080 becomes 1080x1920 again.
                    ExChangeCanvasReferenceResolutionXY();
                }
                isVerticalWithScreen = true;
            }
        }

        /// <summary>
        /// 互换CanvasXY
        /// </summary>
        private void ExChangeCanvasReferenceResolutionXY()
        {
            // Needs canvas to be assigned in the Inspector and to carry a CanvasScaler. The scaler
            // is looked up again for the write below.
            Vector2 temp = canvas.GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution;
            float tempX = temp.y;
            float tempY = temp.x;

            // Vector2 is a struct and referenceResolution returns a copy, so the swapped value
            // must be written back as a new Vector2; changing the fields of temp alone would not
            // alter the scaler.
            canvas.GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution = new Vector2(tempX, tempY);
        }

    }

    /// <summary>
    /// Turns menu item ids into ad requests. Each known id shows a toast and passes a fixed ad
    /// style number to RequestShowAd, which hands fixed reward data, Reward_Tip and two callbacks
    /// to the ad service. The success callback reports the reward and then notifies the listener
    /// held by GameManager.Instance.adManager.
    /// </summary>
    public class AdFunctionScript : Singeton<AdFunctionScript>, IFunctionDispatcher
    {
        /// <summary>
        /// 奖励回调
        /// 前提是激励广告播放完毕之后传值
        /// </summary>
        public CallBack rewardCallBack;
        /// <summary>
        /// Passed unchanged to ShowAd as the tip text, so it should be set before FunctionDispatch
        /// is called. If it is never set, whatever null gives the service is passed on.
        /// </summary>
        public string Reward_Tip { get; set; }

        public void FunctionDispatch(string itemNameId)
        {
            // Ids not listed here fall through without a toast or a request.
            switch (itemNameId)
            {
                case "ad_fullscreen_rewarded":
                    MonoSingletonBase<ToastManager>.Instance.ShowToast("开始请求摸摸鱼全屏激励广告");
                    // Full-screen rewarded maps to style 0. Feed maps to 1, small rewarded to 3
                    // and interstitial to 4.
                    RequestShowAd(0);
                    break;
                case "ad_popup_feed":
                    MonoSingletonBase<ToastManager>.Instance.ShowToast("开始请求摸摸鱼小窗信息流广告");
                    RequestShowAd(1);
                    break;
                case "ad_popup_rewarded":
                    MonoSingletonBase<ToastManager>.Instance.ShowToast("开始请求摸摸鱼小窗激励广告");
                    RequestShowAd(3);
                    break;
                case "ad_popup_interstitial":
                    MonoSingletonBase<ToastManager>.Instance.ShowToast("开始请求摸摸鱼小窗新插屏广告");
                    RequestShowAd(4);
                    break;
            }
        }
        /// <summary>
        /// Reward type 1, the sample name and amount 1 are the same for every style. Only adStyle
        /// and Reward_Tip change between calls.
        /// </summary>
        private void RequestShowAd(int adStyle)
        {
            int rewardType = 1;
            string rewardName = "我是奖励名称";
            int rewardAmount = 1;
            System.Action<int, string> errorBack = (ErrorCode, ErrorMsg) =>
            {
                // On failure only a toast is shown and no reward callback runs.
                MonoSingletonBase<ToastManager>.Instance.ShowToast("展示广告失败，code = " + ErrorCode + " msg = " + ErrorMsg);

            };
            // The parameters are the values the service passes back, and they are echoed in the
            // toast.
            System.Action<int, string, int, int, string> rewardBack = (RewardType, RewardName, RewardAmount, AdStyle, RewardTip) =>
            {
                MonoSingletonBase<ToastManager>.Instance.ShowToast("播放广告成功，发放奖励。类型 = " + RewardType + " 奖励名称 = " + RewardName + " 奖励数量 = " + RewardAmount + " 传入广告类型 = " + AdStyle + "奖励提示信息 = " + RewardTip);
                // The listener is read from GameManager.Instance.adManager when the reward
                // arrives, not when the ad was requested. The null check makes having no listener
                // allowed.
                if (GameManager.Instance.adManager.rewardCallBack != null)
                {
                     GameManager.Instance.adManager.rewardCallBack();
                }
            };
            VGameAd.AdService().ShowAd(rewardType, rewardName, rewardAmount, adStyle, Reward_Tip,  errorBack, rewardBack);
        }
    }

    /// <summary>
    /// 登录功能扩展
    /// </summary>
    public class LoginFunctionScript : Singeton<LoginFunctionScript>, IFunctionDispatcher
    {
        /// <summary>
        /// Each id calls one account service method. Unknown ids reach default and do nothing.
        /// </summary>
        public void FunctionDispatch(string itemNameId)
        {
            switch (itemNameId)
            {
                case "login":
                    VGameAccount.AccountService.NormalLogin();
                    break;
                case "switch_account":
                    VGameAccount.AccountService.SwitchAccount();
                    break;
                case "guest_account_binding":
                    VGameAccount.AccountService.VisitorBindAccount();
                    break;
                case "check_if_visitors":
                    // The result is written both to the Unity log and to a toast.
                    var isVisitor = VGameAccount.AccountService.IsVisitor();
                    Debug.Log("isVisitor:" + isVisitor.ToString());
                    MonoSingletonBase<ToastManager>.Instance.ShowToast("isVisitor : " + isVisitor.ToString());
                    break;

                case "query_account_info":
                    // On success the returned dictionary is serialized to JSON for the log and the
                    // toast. On failure the error code and message are shown instead.
                    VGameAccount.AccountService.QueryAccountInfo((Dictionary<string, object> info) =>
                    {
                        var temp = "获取账号信息成功---,账号信息为 : " + Json.Serialize(info);
                        Log.D(temp);
                        MonoSingletonBase<ToastManager>.Instance.ShowToast(temp);
                    },
          (int errorCode, string errorMessage) =>
          {
              var temp = string.Format("获取账号信息失败 errorCode = {0}, errorMessage = {1}", errorCode, errorMessage);
              Log.D(temp);
              MonoSingletonBase<ToastManager>.Instance.ShowToast(temp);
          });
                    break;

                case "update_account_nickname":
                    // The success callback receives the nickname as the service reports it.
                    VGameAccount.AccountService.UpdateNickname((nickname) =>
                    {
                        var temp = "更新昵称成功 nickname = " + nickname;
                        Log.D(temp);
                        MonoSingletonBase<ToastManager>.Instance.ShowToast(temp);
                    },
          (int errorCode, string errorMessage) =>
          {
              var temp = string.Format("更新昵称失败 errorCode = {0}, errorMessage = {1}", errorCode, errorMessage);
              Log.D(temp);
              MonoSingletonBase<ToastManager>.Instance.ShowToast(temp);
          });
                    break;
                case "close_account":
                    // The account is closed only inside the confirm action of the dialog.
                    // Dismissing the dialog sends no request.
                    MonoSingletonBase<DialogManager>.Instance.ShowDialog("确认要注销账号?", () =>
                    {
                        VGameAccount.AccountService.CloseAccount((message =>
                        {
                            var temp = "注销账号成功 message = " + message;
                            Log.D(temp);
                            MonoSingletonBase<ToastManager>.Instance.ShowToast(temp);
                        }),
           (int errorCode, string errorMessage) =>
           {
               var temp = string.Format("注销账号失败 errorCode = {0}, errorMessage = {1}", errorCode, errorMessage);
               Log.D(temp);
               MonoSingletonBase<ToastManager>.Instance.ShowToast(temp);
           });
                    });
                    break;
                case "unbind_douyin":
                    // Like closing the account, unbinding runs only after the dialog is confirmed.
                    MonoSingletonBase<DialogManager>.Instance.ShowDialog("确认要解除绑定抖音账号?", () =>
                    {
                        VGameAccount.AccountService.UnBind((user =>
                        {
                            var temp = string.Format("解绑账号成功, 用户信息为 {0}", user);
                            Log.D(temp);
                            MonoSingletonBase<ToastManager>.Instance.ShowToast(temp);
                        }),
           (int errorCode, string errorMessage) =>
           {
               var temp = string.Format("解绑账号失败 errorCode = {0}, errorMessage = {1}", errorCode, errorMessage);
               Log.D(temp);
               MonoSingletonBase<ToastManager>.Instance.ShowToast(temp);
           });
                    });
                    break;


                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 支付功能扩展
    /// </summary>
    public class PaymentFunctionScript : Singeton<PaymentFunctionScript>, IFunctionDispatcher
    {
        /// <summary>
        /// Kept as a string and copied into the order without parsing. Only QueryPaySupport
        /// converts it to a number.
        /// </summary>
        public string Total_amount { get; set; }
        /// <summary>
        /// Routes the two payment ids to the account-based and the account-free payment paths. Both
        /// paths build a sample order and report their result through PayResultCallback.
        /// </summary>
        public void FunctionDispatch(string itemNameId)
        {
            switch (itemNameId)
            {
                case "payment":
                    GoPay();
                    break;
                case "payment_when_SDK_login_capability_is_not_used":
                    GoNoAccountPay();
                    break;
                default:
                    break;
            }
        }

        #region 支付
        private void GoPay()
        {
            VOrderInfoForPay order = GetAndroidOrderInfo();
            // The result callback is registered before Pay is called, so the payment result
            // reaches PayResultCallback.
            VAbsPay.PayResultCallback = PayResultCallback;
            // The raw order goes through GenerateOrderInfo before it is submitted.
            VGamePay.PayService.Pay(VPayService.Instance.GenerateOrderInfo(order));
        }

        private VOrderInfoForPay GetAndroidOrderInfo()
        {
            var order = new VOrderInfoForPay();
            // One timestamp string feeds both order_no and trade_time, so the two stay consistent.
            // For example, "12345" gives an order number with suffix 12345 and trade_time 12345.
            var timeStampNow = TimeUtil.GetTimeStamp();
            var orderNo = "订单号abc" + timeStampNow;
            Debug.Log("order_no---" + orderNo);
            order.order_no = orderNo;
            order.subject = "测试商品C919";
            // The open id comes from LiteDataUtil and is shown in a toast before the order is
            // sent.
            order.open_id = LiteDataUtil.GetOpenId();
            MonoSingletonBase<ToastManager>.Instance.ShowToast("openID ==" + order.open_id);
            Log.D("Open Id  = " + order.open_id);
            Debug.Log("支付金额大小为---" + Total_amount);
            var amount = Total_amount;
            order.total_amount = amount;
            order.notify_url = "https://tt.test";
            order.product_id = "product_01";
            order.body = "";
            long time = 0;
            // If the timestamp is not numeric, TryParse leaves time at 0, and the order is still
            // built with trade_time 0.
            long.TryParse(timeStampNow, out time);
            Debug.Log("trade_time---" + time);
            order.trade_time = time;
            order.valid_time = 600;
            order.custom_callback_info = "";
            order.sign_type = "MD5";
            return order;
        }

        /// <summary>
        /// Mirrors GoPay through the account-free service. Its callback is assigned first for the
        /// same reason.
        /// </summary>
        private void GoNoAccountPay()
        {
            VOrderInfoForNoAccountPay order = GetAndroidOrderInfoNoAccount();
            VAbsNoAccountPay.PayNoAccountResultCallback = PayResultCallback;
            VGameNoAccountPay.PayNoAccountService.PayNoAccount(VPayNoAccountService.Instance.GenerateOrderInfoNoAccount(order));
        }

        private VOrderInfoForNoAccountPay GetAndroidOrderInfoNoAccount()
        {
            var order = new VOrderInfoForNoAccountPay();
            var timeStampNow = TimeUtil.GetTimeStamp();
            var orderNo = "订单号abc" + timeStampNow;
            Debug.Log("order_no---" + orderNo);
            order.order_no = orderNo;
            order.subject = "测试商品C919";
            // Uses a fixed user id instead of an SDK open id, because this path does not rely on
            // SDK login.
            order.cp_user_id = "aaaa";
            MonoSingletonBase<ToastManager>.Instance.ShowToast("CpUserId ==" + order.cp_user_id);
            Log.D("Cp User Id  = " + order.cp_user_id);
            Debug.Log("支付金额大小为---" + Total_amount);
            var amount = Total_amount;
            order.total_amount = amount;
            order.notify_url = "https://tt.test";
            order.product_id = "product_01";
            order.body = "";
            long time = 0;
            // As in GetAndroidOrderInfo, a timestamp that does not parse gives trade_time 0.
            long.TryParse(timeStampNow, out time);
            Debug.Log("trade_time---" + time);
            order.trade_time = time;
            order.valid_time = 600;
            order.custom_callback_info = "";
            order.sign_type = "MD5";
            return order;
        }
        #endregion

        #region 支付回调函数
        /// <summary>
        /// Shared by both payment paths, so the code and message in the toast do not show which
        /// path produced them.
        /// </summary>
        private void PayResultCallback(int code, string msg)
        {
            Debug.Log("example pay  onPayResult:" + code + ",errMsg:" + msg);
            MonoSingletonBase<ToastManager>.Instance.ShowToast("code = " + code + " || msg =" + msg);
        }
        #endregion
        #region 查询是否支持支付
        /// <summary>
        /// Total_amount is parsed as a whole number. Text such as "1.5", an empty string or null
        /// fails the parse and queries with 0.
        /// </summary>
        private void QueryPaySupport()
        {
            Debug.Log("查询支付金额大小为---" + Total_amount);
            var amount = Total_amount;
            long amountNumber = 0;
            long.TryParse(amount, out amountNumber);
            // The callback is assigned before the query so that the answer reaches
            // QueryPayCallback.
            VAbsPay.QueryPaySupportCallback = QueryPayCallback;
            VGamePay.PayService.QueryPaySupport(amountNumber);
        }

        private void QueryPayCallback(bool canPay, int code, string msg)
        {
            // When canPay is true a fixed text is shown. Otherwise the code and message from the
            // service are shown.
            MonoSingletonBase<ToastManager>.Instance.ShowToast((canPay) ? "canPay 1" : "Pay-code-" + code + "-message-" + msg);
            Debug.Log("example query  queryResult:" + code + ",errMsg:" + msg + ", canPay:" + canPay);
        }
        #endregion

    }

    /// <summary>
    /// 实名制，防沉迷相关功能扩展
    /// </summary>
    public class RealNameSystemFunctionScript : Singeton<RealNameSystemFunctionScript>, IFunctionDispatcher
    {
        /// <summary>
        /// Has no cases, so every item id passed here is ignored.
        /// </summary>
        public void FunctionDispatch(string itemNameId)
        { 
        }
    }
}
