/*
 * Forwards game events such as registration, login, purchase, quest, level and checkout results to
 * a single native helper object. Each method passes its arguments, in the same order, to the
 * native method of the same name. The calls run synchronously on the caller's thread with no
 * exception handling, so JNI errors reach the caller.
 */
namespace FenvaDex.Union
{
    using System;
    using UnityEngine;

    public class LGAndroidGameReport : LGAbsGameReport
    {
        /// <summary>
        /// Created once when the type initializes and shared by every instance; the methods invoke
        /// static native methods through it, so argument types and order must match the native
        /// signatures exactly.
        /// </summary>
        private static AndroidJavaObject instance = new AndroidJavaObject("com.fenvadex.applog.GameReportHelper");
        public override void OnEventRegister(string method, bool isSuccess)
        {
            // isSuccess is sent as a Java boolean after the method string.
            instance.CallStatic("onEventRegister", method, isSuccess);
        }

        public override void OnEventLogin(string method, bool isSuccess)
        {
            instance.CallStatic("onEventLogin", method, isSuccess);
        }

        public override void OnEventPurchase(string contentType, string contentName, string contentId, int contentNumber, string paymentChannel, string currency, bool isSuccess, int currencyAmount)
        {
            // Eight arguments in this fixed order, with contentNumber and currencyAmount sent as
            // Java ints and isSuccess as a boolean.
            instance.CallStatic("onEventPurchase", contentType, contentName, contentId, contentNumber, paymentChannel, currency, isSuccess, currencyAmount);
        }

        public override void OnEventAccessAccount(string accountType, bool isSuccess)
        {
            instance.CallStatic("onEventAccessAccount", accountType, isSuccess);
        }

        public override void OnEventQuest(string questId, string questType, string questName, int questNo, bool isSuccess, string description)
        {
            // questNo is sent as a Java int between questName and isSuccess.
            instance.CallStatic("onEventQuest", questId, questType, questName,questNo,isSuccess, description);
        }

        public override void OnEventUpdateLevel(int level)
        {
            instance.CallStatic("onEventUpdateLevel", level);
        }

        public override void OnEventCreateGameRole(String gameRoleId)
        {
            instance.CallStatic("onEventCreateGameRole", gameRoleId);
        }

        public override void OnEventCheckOut(string contentType, string contentName, string contentId, int contentNumber, bool isVirtualCurrency, string virtualCurrency, string currency, bool isSuccess, int currencyAmount)
        {
            // isVirtualCurrency comes before virtualCurrency and the real currency; swapping two
            // string arguments would still compile but would send the values to the wrong native
            // parameters.
            instance.CallStatic("onEventCheckOut", contentType, contentName, contentId, contentNumber, isVirtualCurrency, virtualCurrency, currency, isSuccess, currencyAmount);
        }

        public override void OnEventAddToFavorite(string contentType, string contentName, string contentId, int contentNumber, bool isSuccess)
        {
            instance.CallStatic("onEventAddToFavorite", contentType, contentName, contentId, contentNumber, isSuccess);
        }

        public override void OnEventAccessPaymentChannel(string paymentChannel, bool isSuccess)
        {
            instance.CallStatic("onEventAccessPaymentChannel", paymentChannel, isSuccess);
        }

        public override void OnEventAddCart(string contentType, string contentName, string contentId, int contentNumber, bool isSuccess)
        {
            instance.CallStatic("onEventAddCart", contentType, contentName, contentId, contentNumber, isSuccess);
        }

        public override void OnEventViewContent(string contentType, string contentName, string contentId)
        {
            instance.CallStatic("onEventViewContent", contentType, contentName, contentId);
        }

        public override void Dispose()
        {
        }
    }
}
