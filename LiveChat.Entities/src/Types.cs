namespace LiveChat.Entities
{
    /// <summary>
    /// Reverser<T> 反转
    /// </summary>
    public struct ReverserInfo
    {
        public enum Direction
        {
            ASC,
            DESC
        }
        public enum Target
        {
            CUSTOMER,
            FORM,
            FIELD,
            SERVER
        }
        public string name;
        public Direction direction;
        public Target target;
    }

    public enum ChatStatus : int
    {
        Waiting = 0,
        Chating = 1,
        Ended = 2,
        End = Ended,
    }

    /// <summary>
    /// 提示类型
    /// </summary>
    public enum AlertType : int
    {
        LiveMessage = 0,
        Error = 1,
        Info = 2,
        Warning = 3,
        Information = Info,
        InformationOk = Info,
        InforBox = Info,
        Prompt = Info,
        Success = Info,
        Right = Info,
        Warn = Warning,
        Warring = Warning,
        WARNING = Warning,
        Alert = Warning,
        AlertBox = Warning,
        ERROR = Error,
        ErrorBox = Error,
        Critical = Error,
        FatalError = Error,
        FullError = Error,
        Fail = Error,
        Failure = Error,
        Shield = 4,
        Middle = 5,
        ULTRABIT = 6,
        NoAlert = 7,
        SoundAndWindow = 8,
        Ignore = 9,
    }

	/// <summary>
	/// 登录结果
	/// </summary>
	public enum LogonResult:int
	{
		/// <summary>
		/// 登录失败
		/// </summary>
        Failed = 0,
        // The names the screens use stand before or after their member, so that ToString, which
        // the messages use, still gives the member's own name.
        Succeed = 1,
		/// <summary>
		/// 登录成功
		/// </summary>
        Successed = 1,
		/// <summary>
		/// 票据无效
		/// </summary>
        InvalidTicket = 2,
		/// <summary>
		/// 用户名无效
		/// </summary>
        InvalidUserID = 3,
		/// <summary>
		/// 密码无效
		/// </summary>
        InvalidPassword = 4,
        Full = 5,
		/// <summary>
		/// 用户已满
		/// </summary>
        UserFull = 5,
        AccountLocked = 6,
		/// <summary>
		/// 帐号已锁定
		/// </summary>
        AccoundLocked = 6,
        AccountDisable = 7,
		/// <summary>
		/// 帐号已经禁用
		/// </summary>
        AccountDisabled = 7,
        ALREADY_LOGON = 8,
		/// <summary>
		/// 已经登录
		/// </summary>
        AlreadyLogon = 8,
		/// <summary>
		/// 服务过期
		/// </summary>
        ServiceExpired = 9,
        Success = Successed,
        InvalidLogonName = InvalidUserID,
        SERVICE_EXPIRED = ServiceExpired,
        USER_FULL = UserFull,
        ACCOUNT_DISABLED = AccountDisabled,
        ICCOUNT_LOCKED = AccoundLocked,
        INVALID_USERID = InvalidUserID,
        INVALID_UESRPASS = InvalidPassword,
	}
	
	/// <summary>
	/// 密码修改结果
	/// </summary>
	public enum ChangePasswordResult:int
	{
		/// <summary>
		/// 修改成功
		/// </summary>
		Success = 0,
		/// <summary>
		/// 无效的旧密码
		/// </summary>
		InvalidOldPassword = 1,
		/// <summary>
		/// 无效的新密码
		/// </summary>
		InvalidInput = 2,
		/// <summary>
		/// 修改失败
		/// </summary>
		Failed			   = 3,
		Succeed = Success,
		UPDATEPASSWORDSUCCEED = Success,
		NotMatched = InvalidOldPassword,
		Error = Failed,
		EXCEPTION = Failed,
	}
	
	/// <summary>
	/// 锁定状态
	/// </summary>
	public enum LockResult
	{
		/// <summary>
		/// 锁定成功
		/// </summary>
		LockSucceed   = 0,
		/// <summary>
		/// 已经被锁定
		/// </summary>
		Locked		  = 1,
		LockError	  = 2,
		/// <summary>
		/// 解锁成功
		/// </summary>
		UnlockSucceed = 3,
		/// <summary>
		/// 解锁失败
		/// </summary>
		UnlockError	  = 4,
	}

	/// <summary>
	/// 用户登出类型
	/// </summary>
	public enum LogoutType
	{
        /// <summary>
        /// 普通退出
        /// </summary>
        Logout = 0,
        /// <summary>
        /// 在线监控退出
        /// </summary>
        ExitByMonitor = 1,
        /// <summary>
        /// 被在线监控禁止登录
        /// </summary>
        DisabledByMonitor = 2,
        /// <summary>
        /// 被管理员禁止登录
        /// </summary>
        DisabledByAdmin = 3,
        /// <summary>
        /// 网络断开
        /// </summary>
        NetworkBreak = 4,
        /// <summary>
        /// 服务器断开
        /// </summary>
        ServerBreak = 5,
		/// <summary>
		/// 其他原因
		/// </summary>
        Other = 6,
    }
    
	/// <summary>
	/// 用户状态
	/// </summary>
	public enum UserStastus:int
	{
		// The names the screens use stand before or after their member, so that ToString, which
		// the messages use, still gives the member's own name.
		OnLine = 0,
		/// <summary>
		/// 在线
		/// </summary>
		Online		= 0,
		/// <summary>
		/// 离开
		/// </summary>
		Away		= 1,
		/// <summary>
		/// 忙碌
		/// </summary>
		Busy		= 2,
		/// <summary>
		/// 请勿打扰
		/// </summary>
		DND			= 3,
		Hidden = 4,
		/// <summary>
		/// 隐身登录
		/// </summary>
		Invisible	= 4,
		/// <summary>
		/// 离线(未登录)
		/// </summary>
		Offline		= 5,
		/// <summary>
		/// 全部状态
		/// </summary>
		All			= 6,
	}
	
	/// <summary>
	/// 用户类型
	/// </summary>
	public enum UserType:int
	{
		// The names the screens use stand before or after their member, so that ToString, which
		// the messages use, still gives the member's own name.
		Service = 0,
		ServiceUser		= 0,
		MonitorUser		= 1,
		Administrator	= 2,
        Visitor			= 3,
        UNKNOW          = 4,
        Monitor = MonitorUser,
        Admin = Administrator,
        Admnistrator = Administrator,
	}
}
