/*
 * Gives game code a single entry point for account operations. It holds one account backend, which
 * the constructor always creates as the Android implementation, and passes each call and its
 * callbacks to that backend unchanged. Every forwarding method throws NotImplementedException when
 * no backend is held, except Init, which then does nothing. As a Singeton subclass, one shared
 * instance is reached through VGameAccount.AccountService.
 */
namespace FenvaDex.Union
{
    using System;
    using System.Collections.Generic;

    public class VAccountService : Singeton<VAccountService>
    {
        /// <summary>
        /// Typed as the abstract account so the forwarding methods stay platform-neutral; this
        /// private field is assigned only in the constructor.
        /// </summary>
        private VAbsAccount _lgAbsAccount;

        public VAccountService()
        {
            // Always the Android backend, so the null checks below pass unless this assignment
            // changes.
            _lgAbsAccount = new VAndroidAccount();
        }

        public void Init()
        {
            // Init is not part of VAbsAccount, hence the cast, which throws InvalidCastException
            // if the backend is ever a different type.
            if (_lgAbsAccount != null)
            {
                ((VAndroidAccount)_lgAbsAccount).Init();
            }
        }

        /// <summary>
        /// 账号登录
        /// </summary>
        public void NormalLogin()
        {
            if (_lgAbsAccount != null)
            {
                _lgAbsAccount.NormalLogin();
            }
            else
            {
                // A missing backend is reported as an exception rather than ignored, unlike the
                // silent skip in Init.
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// 切换账号
        /// </summary>
        public void SwitchAccount()
        {
            if (_lgAbsAccount != null)
            {
                _lgAbsAccount.SwitchAccount();
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// 游客登录后调用该方法会弹框提示游客绑定账号
        /// </summary>
        public void VisitorBindAccount()
        {
            if (_lgAbsAccount != null)
            {
                _lgAbsAccount.VisitorBindAccount();
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// 判断当前账号是否为游客账号
        /// </summary>
        /// <returns>true: 游客账号; false: 非游客账号</returns>
        public bool IsVisitor()
        {
            if (_lgAbsAccount != null)
            {
                return _lgAbsAccount.IsVisitor();
            }

            // A bool has to be returned, so the missing-backend case throws instead of answering
            // false.
            throw new NotImplementedException();
        }

        /// <summary>
        /// 查询账户信息
        /// </summary>
        /// <param name="onSuccess">成功回调</param>
        /// <param name="onFail">失败回调</param>
        public void QueryAccountInfo(Action<Dictionary<string, object>> onSuccess, Action<int, string> onFail)
        {
            if (_lgAbsAccount != null)
            {
                // Callbacks are handed over untouched; the thread they run on is decided by the
                // backend.
                _lgAbsAccount.QueryAccountInfo(onSuccess, onFail);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// 解绑账户
        /// </summary>
        /// <param name="onSuccess">成功回调</param>
        /// <param name="onFail">失败回调</param>
        public void UnBind(Action<VUser> onSuccess, Action<int, string> onFail)
        {
            if (_lgAbsAccount != null)
            {
                _lgAbsAccount.UnBind(onSuccess, onFail);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// 注销账户
        /// </summary>
        /// <param name="onSuccess">成功回调，返回注销后的账户用户ID。</param>
        /// <param name="onFail">失败回调</param>
        public void CloseAccount(Action<string> onSuccess, Action<int, string> onFail)
        {
            if (_lgAbsAccount != null)
            {
                _lgAbsAccount.CloseAccount(onSuccess, onFail);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// 更新昵称
        /// </summary>
        /// <param name="onSuccess">成功回调的昵称</param>
        /// <param name="onFail">失败回调</param>
        public void UpdateNickname(Action<string> onSuccess, Action<int, string> onFail)
        {
            if (_lgAbsAccount != null)
            {
                _lgAbsAccount.UpdateNickname(onSuccess, onFail);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Unlike most Dispose methods, this one throws when no backend is held.
        /// </summary>
        public void Dispose()
        {
            if (_lgAbsAccount != null)
            {
                _lgAbsAccount.Dispose();
            }
            else
            {
                throw new NotImplementedException();
            }
        }
    }
}
