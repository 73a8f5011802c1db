/*
 * Defines the contract every account backend implements: login, account switching, guest binding,
 * account queries, nickname updates, closing and unbinding, each reporting results through success
 * and failure delegates. Two static delegates let game code receive every login outcome, whichever
 * backend produced it.
 */
namespace FenvaDex.Union
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 帐户抽象类
    /// </summary>
    public abstract class VAbsAccount : IDisposable
    {
        #region 默认登录回调

        /// <summary>
        /// Static, so one subscriber list serves every account instance; it receives the logged-in
        /// user along with the VLoginInvokeMode passed by whoever invokes it, and stays null until
        /// something assigns it.
        /// </summary>
        public static Action<VUser, VLoginInvokeMode> GlobalLoginSuccessCallback;

        /// <summary>
        /// Failure counterpart that receives an error code, a message and the same invoke mode; it
        /// is also null until assigned, so invokers must check before calling.
        /// </summary>
        public static Action<int, string, VLoginInvokeMode> GlobalLoginFailCallback;

        #endregion
        

        #region 用户相关

        /// <summary>
        /// 常规登录
        /// </summary>
        public abstract void NormalLogin();

        /// <summary>
        /// 切换账号
        /// </summary>
        public abstract void SwitchAccount();

        /// <summary>
        /// 游客登录后调用该方法会弹框提示游客绑定账号
        /// </summary>
        public abstract void VisitorBindAccount();

        /// <summary>
        /// 判断当前账号是否为游客账号
        /// </summary>
        /// <returns></returns>
        public abstract bool IsVisitor();

        /// <summary>
        /// 查询账户信息
        /// </summary>
        /// <param name="onSuccess"></param>
        /// <param name="onFail"></param>
        public abstract void QueryAccountInfo(Action<Dictionary<string, object>> onSuccess, Action<int, string> onFail);

        /// <summary>
        /// 更新具有昵称体系的用户昵称
        /// </summary>
        /// <param name="onSuccess"></param>
        /// <param name="onFail"></param>
        public abstract void UpdateNickname(Action<string> onSuccess, Action<int, string> onFail);

        /// <summary>
        /// 注销账户
        /// </summary>
        /// <param name="onSuccess"></param>
        /// <param name="onFail"></param>
        public abstract void CloseAccount(Action<string> onSuccess, Action<int, string> onFail);

        /// <summary>
        /// 解绑当前账户
        /// </summary>
        /// <param name="onSuccess"></param>
        /// <param name="onFail"></param>
        public abstract void UnBind(Action<VUser> onSuccess, Action<int, string> onFail);

        /// <summary>
        /// VAccountService.Dispose forwards here, so each backend releases its own resources.
        /// </summary>
        public abstract void Dispose();

        #endregion
    }
}
