using System;

namespace LiveChat.Entities
{
    #region Delegate
    /// <summary>
    /// 子窗口Label点击
    /// </summary>
    public delegate void BubbleClickEvent(object sender, BubbleClickEventArgs e);

    /// <summary>
    /// 用户登录事件
    /// </summary>
    public delegate void LogonEvent(object sender, LogonEventArgs e);

    /// <summary>
    /// 默认事件
    /// </summary>
    public delegate void DefaultEvent(object sender, DefaultEventArgs e);

    /// <summary>
    /// 服务连接事件
    /// </summary>
    public delegate void ServiceConnectedEvent(object sender, DefaultEventArgs e);

    /// <summary>
    /// 服务断开事件
    /// </summary>
    public delegate void ServiceLogoutEvent(object sender, DefaultEventArgs e);

    /// <summary>
    /// 用户状态改变事件
    /// </summary>
    public delegate void ServiceChangeStatusEvent(object sender, ServiceChangeStatusEventArgs e);

    /// <summary>
    /// 用户模式改变事件
    /// 只有ServiceUser 才有用
    /// </summary>
    public delegate void ServiceChangeModeEvent(object sender, ServiceChangeModeEventArgs e);

	/// <summary>
	/// 对话变化事件
	/// </summary>
	public delegate void ChatSessionEvent(object sender,ChatSessionEventArgs e);

	/// <summary>
	/// 单一文本消息事件
	/// </summary>
	public delegate void MessageEvent(object sender,MessageEventArgs e);

	/// <summary>
	/// 对话列表消息事件
	/// </summary>
	public delegate void UserMessageEvent(object sender,UserMessageEventArgs e);
	
	/// <summary>
	/// Label点击事件
	/// </summary>
	public delegate void UserEvent(object sender,UserEventArgs e);

	/// <summary>
	/// 错误信息事件
	/// </summary>
	public delegate void ShowAlert(object sender,AlertEventArgs e);

    /// <summary>
    /// 访客数据改变事件
    /// </summary>
    public delegate void VisitorChangeStatusEvent(object sender, VisitorChangeStatusEventArgs e);

    /// <summary>
    /// 服务器端传送事件
    /// </summary>
    public delegate void TransferEvent(object sender, TransferEventArgs e);

    /// <summary>
    /// 搜索访客事件
    /// </summary>
    public delegate void SearchEvent(object sender, SearchEventArgs e);

    /// <summary>
    /// 服务端删除分组事件
    /// </summary>
    public delegate void DeleteGroupEvent(object sender, DeleteGroupEventArgs e);

    public delegate void NetEvent(object sender, NetEventArgs e);
    /// <summary>
    /// 菜单选项的点击事件
    /// </summary>
    public delegate void MenuItemSelectEvent(object sender, MenuItemSelectEventArgs e);
    #endregion
}
