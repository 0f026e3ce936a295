namespace SolnoRex.LiveChat.Core.Results
{
	/// <summary>
	/// 登录返回结果
	/// </summary>
	public enum LogonResult:int
	{
		/// <summary>
		/// 是正常的用户
		/// </summary>
        ValidServiceUser,
		/// <summary>
		/// 是监控用户
		/// </summary>
        ValidMonitor,
		/// <summary>
		/// 是管理员
		/// </summary>
        ValidAdmin,
		/// <summary>
		/// 已经被锁定
		/// </summary>
        Locked,
		/// <summary>
		/// 已经被禁用
		/// </summary>
        Disabled,
		/// <summary>
		/// 已经登录
		/// </summary>
        AlreadyLogon,
		/// <summary>
		/// 无效的帐号
		/// </summary>
        InvalidAccout,
		/// <summary>
		/// 无效的IP地址
		/// </summary>
        InvalidInput,
		/// <summary>
		/// 已经溢出
		/// </summary>
        LogonOverrun,
		/// <summary>
		/// 服务过期
		/// </summary>
        ServiceExpired,
		/// <summary>
		/// 无效的CompanyId
		/// </summary>
		InvalidCompanyId,
		/// <summary>
		/// 不是最新版本
		/// </summary>
		InvalidSoftVersion,
	}
}
