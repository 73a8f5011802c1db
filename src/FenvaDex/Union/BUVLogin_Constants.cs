using UnityEngine;

namespace FenvaDex.Union
{
	/// <summary>
	/// VLoginType
	/// </summary>
	public enum VLoginType
	{

		/// <summary>
		/// 游客登录
		/// </summary>
		LOGIN_TYPE_VISITOR	= 1,

		/// <summary>
		/// 抖音
		/// </summary>
		LOGIN_TYPE_DY		= 3,

		/// <summary>
		/// 手机号码
		/// </summary>
		LOGIN_TYPE_PHONE	= 4,

		/// <summary>
		/// Apple
		/// </summary>
		LOGIN_TYPE_APPLE	= 5
	}

	/// <summary>
	/// VLoginInvokeMode
	/// </summary>
	public enum VLoginInvokeMode
	{

		/// <summary>
		/// 默认
		/// </summary>
		NormalLogin = 1,

		/// <summary>
		/// 账号绑定
		/// </summary>
		AccountBind = 2,

		/// <summary>
		/// 切换账号
		/// </summary>
		SwitchAccount = 3
	}
}
