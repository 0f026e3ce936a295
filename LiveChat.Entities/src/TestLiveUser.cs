using System;
using System.Xml.Serialization;
using LiveChat.ToolKit;

namespace LiveChat.Entities
{
	/// <summary>
	/// 实时消息中的用户对象
	/// </summary>
	[Serializable]
	public class TestLiveUser
	{
		/// <summary>
		/// 所属企业
		/// </summary>
		public int CompanyId;

		/// <summary>
		/// 用户类型
		/// </summary>
		public UserType UserType;

		/// <summary>
		/// 用户ID（关联ACCOUNT表）
		/// </summary>
		public int AutoUserId;

		/// <summary>
		/// 用户账号
		/// </summary>
		public string UserId;

		/// <summary>
		/// 用户名称
		/// </summary>
		public string UserName;

		/// <summary>
		/// 访问者会话ID
		/// </summary>
		public int SocketSessionId;

		/// <summary>
		/// 登录时间
		/// </summary>
		public DateTime LogonTime;

		/// <summary>
		/// 访问者状态
		/// </summary>
		public UserStastus Status;

		/// <summary>
		/// 当前角色Id
		/// </summary>
		public long RoleId;
		
		/// <summary>
		/// 当前角色权限Id
		/// </summary>
		public long PowerId;
		
		/// <summary>
		/// 用户归属的用户组ID
		/// </summary>
		public int[] UserGroups;
		
		/// <summary>
		/// 用户归属的用户组名称
		/// </summary>
		public string[] UserGroupsName;

		/// <summary>
		/// 语言设置
		/// </summary>
		public string Language;

		/// <summary>
		/// 访问者最大沟通数
		/// </summary>
		public int MaxChatingCount;

		/// <summary>
		/// 访问者最大等待数
		/// </summary>
		public int MaxWaitingCount;

		/// <summary>
		/// 客服授权码，用于防盗链使用。
		/// </summary>
		public System.Guid AuthCode = System.Guid.Empty;
	}
}
