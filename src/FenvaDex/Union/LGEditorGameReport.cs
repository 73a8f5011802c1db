using System;

namespace FenvaDex.Union
{
    public class LGEditorGameReport : LGAbsGameReport
    {
        public override void OnEventRegister(String method, bool isSuccess)
        {
        }

        public override void OnEventLogin(String method, bool isSuccess)
        {
        }

        /// <summary>
        /// Amounts and counts are plain ints that are neither checked nor stored, so negative or
        /// zero values pass through with no effect.
        /// </summary>
        public override void OnEventPurchase(String contentType, String contentName, String contentId, int contentNumber,
            String paymentChannel, String currency, bool isSuccess, int currencyAmount)
        {
        }

        public override void OnEventAccessAccount(String accountType, bool isSuccess)
        {
        }

        public override void OnEventQuest(String questId, String questType, String questName, int questNo,
            bool isSuccess, String description)
        {
        }

        public override void OnEventUpdateLevel(int level)
        {
        }

        public override void OnEventCreateGameRole(String gameRoleId)
        {
        }

        public override void OnEventCheckOut(String contentType, String contentName, String contentId,
            int contentNumber, bool isVirtualCurrency, String virtualCurrency, String currency, bool isSuccess,
            int currencyAmount)
        {
        }

        public override void OnEventAddToFavorite(String contentType, String contentName, String contentId,
            int contentNumber, bool isSuccess)
        {
        }

        public override void OnEventAccessPaymentChannel(String paymentChannel, bool isSuccess)
        {
        }

        public override void OnEventAddCart(String contentType, String contentName, string contentId, int contentNumber,
            bool isSuccess)
        {
        }

        public override void OnEventViewContent(String contentType, String contentName, String contentId)
        {
        }

        /// <summary>
        /// Empty, so disposing the report service in the editor succeeds.
        /// </summary>
        public override void Dispose()
        {
        }
    }
}
