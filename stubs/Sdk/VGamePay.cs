// Stand-in for the VGame billing module (VGame.Interface): nothing is ever paid. Pay and PayNoAccount
// answer unpaid (code -1) through their result callbacks, QueryPaySupport answers false, and
// GenerateOrderInfo* give the order's fields as JSON.
using System;
using System.Text.Json;

namespace VGame.Interface
{
    public class VOrderInfoForPay
    {
        public string order_no, subject, open_id, total_amount, notify_url, product_id, body, custom_callback_info, sign_type;
        public long trade_time;
        public int valid_time;
    }

    public class VOrderInfoForNoAccountPay
    {
        public string order_no, subject, cp_user_id, total_amount, notify_url, product_id, body, custom_callback_info, sign_type;
        public long trade_time;
        public int valid_time;
    }

    public abstract class VAbsPay
    {
        public static Action<bool, int, string> QueryPaySupportCallback;
        public static Action<int, string> PayResultCallback;
    }

    public abstract class VAbsNoAccountPay
    {
        public static Action<int, string> PayNoAccountResultCallback;
    }

    public class VPayService
    {
        public static VPayService Instance { get; } = new VPayService();

        public string GenerateOrderInfo(VOrderInfoForPay o) { return JsonSerializer.Serialize(o, new JsonSerializerOptions { IncludeFields = true }); }
        public void Pay(string orderInfo) { VAbsPay.PayResultCallback?.Invoke(-1, "not paid: no payment service"); }
        public void QueryPaySupport(long amount) { VAbsPay.QueryPaySupportCallback?.Invoke(false, -1, "no payment service"); }
    }

    public class VPayNoAccountService
    {
        public static VPayNoAccountService Instance { get; } = new VPayNoAccountService();

        public string GenerateOrderInfoNoAccount(VOrderInfoForNoAccountPay o) { return JsonSerializer.Serialize(o, new JsonSerializerOptions { IncludeFields = true }); }
        public void PayNoAccount(string orderInfo) { VAbsNoAccountPay.PayNoAccountResultCallback?.Invoke(-1, "not paid: no payment service"); }
    }

    public static class VGamePay
    {
        public static VPayService PayService { get { return VPayService.Instance; } }
    }

    public static class VGameNoAccountPay
    {
        public static VPayNoAccountService PayNoAccountService { get { return VPayNoAccountService.Instance; } }
    }
}
