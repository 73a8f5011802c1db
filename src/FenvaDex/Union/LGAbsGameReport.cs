/*
 * Contract for gameplay and purchase events that LGGameReportService forwards to unchanged. The
 * editor build uses the empty LGEditorGameReport, and Android builds use LGAndroidGameReport.
 */
using System;

namespace FenvaDex.Union
{
    public abstract class LGAbsGameReport : IDisposable
    {
        public abstract void OnEventRegister(String method, bool isSuccess);

        public abstract void OnEventLogin(String method, bool isSuccess);

        /// <summary>
        /// Success is a per-event flag, so a failed attempt is reported through the same method
        /// with isSuccess set to false.
        /// </summary>
        public abstract void OnEventPurchase(String contentType, String contentName, String contentId, int contentNumber, String paymentChannel, String currency, bool isSuccess, int currencyAmount);

        public abstract void OnEventAccessAccount(String accountType, bool isSuccess);

        public abstract void OnEventQuest(String questId, String questType, String questName,int questNo, bool isSuccess, String description);

        public abstract void OnEventUpdateLevel(int level);

        public abstract void OnEventCreateGameRole(String gameRoleId);

        /// <summary>
        /// Checkout carries both isVirtualCurrency and a virtualCurrency name alongside currency,
        /// while purchase carries a payment channel instead.
        /// </summary>
        public abstract void OnEventCheckOut(String contentType, String contentName, String contentId, int contentNumber, bool isVirtualCurrency, String virtualCurrency, String currency, bool isSuccess, int currencyAmount);

        public abstract void OnEventAddToFavorite(String contentType, String contentName, String contentId, int contentNumber, bool isSuccess);

        public abstract void OnEventAccessPaymentChannel(String paymentChannel, bool isSuccess);

        public abstract void OnEventAddCart(String contentType, String contentName, String contentId, int contentNumber, bool isSuccess);

        public abstract void OnEventViewContent(String contentType, String contentName, String contentId);

        public abstract void Dispose();
    }
}
