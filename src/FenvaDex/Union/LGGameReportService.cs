using System;

namespace FenvaDex.Union
{
    public class LGGameReportService : Singeton<LGGameReportService>
    {
        private LGAbsGameReport _lgAbsGameReport;

        public LGGameReportService()
        {
#if UNITY_EDITOR
        _lgAbsGameReport = new LGEditorGameReport();
#elif UNITY_ANDROID
        _lgAbsGameReport = new LGAndroidGameReport();
#elif UNITY_IPHONE
#endif
        }

        public void OnEventRegister(String method, bool isSuccess)
        {
            if (_lgAbsGameReport != null)
            {
                _lgAbsGameReport.OnEventRegister(method, isSuccess);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void OnEventLogin(String method, bool isSuccess)
        {
            if (_lgAbsGameReport != null)
            {
                _lgAbsGameReport.OnEventLogin(method, isSuccess);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void OnEventPurchase(String contentType, String contentName, String contentId, int contentNumber,
            String paymentChannel, String currency, bool isSuccess, int currencyAmount)
        {
            if (_lgAbsGameReport != null)
            {
                _lgAbsGameReport.OnEventPurchase(contentType, contentName, contentId, contentNumber, paymentChannel,
                    currency, isSuccess, currencyAmount);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void OnEventAccessAccount(String accountType, bool isSuccess)
        {
            if (_lgAbsGameReport != null)
            {
                _lgAbsGameReport.OnEventAccessAccount(accountType, isSuccess);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void OnEventQuest(String questId, String questType, String questName, int questNo, bool isSuccess, String description)
        {
            if (_lgAbsGameReport != null)
            {
                _lgAbsGameReport.OnEventQuest(questId, questType, questName, questNo, isSuccess, description);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void OnEventUpdateLevel(int level)
        {
            if (_lgAbsGameReport != null)
            {
                _lgAbsGameReport.OnEventUpdateLevel(level);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void OnEventCreateGameRole(String gameRoleId)
        {
            if (_lgAbsGameReport != null)
            {
                _lgAbsGameReport.OnEventCreateGameRole(gameRoleId);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void OnEventCheckOut(String contentType, String contentName, String contentId, int contentNumber, bool isVirtualCurrency, String virtualCurrency, String currency, bool isSuccess, int currencyAmount)
        {
            if (_lgAbsGameReport != null)
            {
                _lgAbsGameReport.OnEventCheckOut(contentType, contentName, contentId, contentNumber, isVirtualCurrency,
                    virtualCurrency, currency, isSuccess, currencyAmount);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void OnEventAddToFavorite(String contentType, String contentName, String contentId, int contentNumber, bool isSuccess)
        {
            if (_lgAbsGameReport != null)
            {
                _lgAbsGameReport.OnEventAddToFavorite(contentType, contentName, contentId, contentNumber, isSuccess);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void OnEventAccessPaymentChannel(String paymentChannel, bool isSuccess)
        {
            if (_lgAbsGameReport != null)
            {
                _lgAbsGameReport.OnEventAccessPaymentChannel(paymentChannel, isSuccess);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void OnEventAddCart(String contentType, String contentName, String contentId, int contentNumber, bool isSuccess)
        {
            if (_lgAbsGameReport != null)
            {
                _lgAbsGameReport.OnEventAddCart(contentType, contentName, contentId, contentNumber, isSuccess);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void OnEventViewContent(String contentType, String contentName, String contentId)
        {
            if (_lgAbsGameReport != null)
            {
                _lgAbsGameReport.OnEventViewContent(contentType, contentName, contentId);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void Dispose()
        {
            if (_lgAbsGameReport != null)
            {
                _lgAbsGameReport.Dispose();
            }
            else
            {
                throw new NotImplementedException();
            }
        }
    }
}
