using System.Windows;
using System.Windows.Controls;
using LiveChat.Entities;

using System.Windows.Media.Animation;

using System.Windows.Threading;
using Microsoft.Win32;
using LiveChat.CustomControls;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace LiveChat.UserControls
{
    public enum OperationType
    {
        /// <summary>
        /// 添加群组
        /// </summary>
        AdminAddGroup,
        /// <summary>
        /// 编辑群组
        /// </summary>
        AdminEditGroup,
        /// <summary>
        /// 编辑邮件模板
        /// </summary>
        AdminEmailTemplate,
        /// <summary>
        /// 添加用户
        /// </summary>
        AdminAddUser,
        /// <summary>
        /// 编辑用户
        /// </summary>
        AdminEditUser,
        /// <summary>
        /// 添加知识条目
        /// </summary>
        AdminAddKnowledgeItem,
        /// <summary>
        /// 编辑知识条目
        /// </summary>
        AdminEditKnowledgeItem,
        /// <summary>
        /// 添加知识目录
        /// </summary>
        AdminAddKnowledgeDir,
        /// <summary>
        /// 编辑知识目录
        /// </summary>
        AdminEditKnowledgeDir,
        /// <summary>
        /// 添加常见问题
        /// </summary>
        AdminFAQ,
        /// <summary>
        /// 移动知识库
        /// </summary>
        AdminMoveKnowledge,
        /// <summary>
        /// 通用设置-编辑客服系统tab图标
        /// </summary>
        AdminEditWebIcon,
        /// <summary>
        /// 邀请对话框设置
        /// </summary>
        AdminInviteAdvancedSetting,
        /// <summary>
        /// 删除系统日志
        /// </summary>
        AdminDeleteSysemLog,
        /// <summary>
        /// 邀请对话框页面设置
        /// </summary>
        LCAdminInviteOtherSetting,
        /// <summary>
        /// 导出系统日志
        /// </summary>
        AdminExportSystemLog,
        /// <summary>
        /// 监控，查看系统日志
        /// </summary>
        MonitorSystemLog,
        /// <summary>
        /// 客服修改密码
        /// </summary>
        ServiceModifyPassword,
        /// <summary>
        /// 客服，系统设置
        /// </summary>
        ServiceSystemSetting,
        /// <summary>
        /// 客服，查看群组信息
        /// </summary>
        ServiceViewGroupInfo,
        /// <summary>
        /// 客服查看留言
        /// </summary>
        ServiceViewOfflineMessages,
        /// <summary>
        /// 客服回复留言
        /// </summary>
        ServiceReplyOfflineMessage,
        /// <summary>
        /// 客服查看聊天记录
        /// </summary>
        ServiceViewChatHistory,
        ServiceViewVisitorInfo,
        ServiceIndependentCell,
        MonitorSystemSetting, //在线监控-系统设置
        MonitorSatisfactionDetail,//在线监控-满意度详细界面
        ServiceSubmitKnowledge,//提交知识条目
        MonitorHistory,
    }
    /// <summary>
    /// 表格元素外框线样式
    /// </summary>
    public enum TableType
    {
        /// <summary>
        /// 末定义
        /// </summary>
        Undefined,
        /// <summary>
        /// 无外框线
        /// </summary>
        NoneBorder,
        /// <summary>
        /// 盒子形状-外框线
        /// </summary>
        BoxBorder,
        /// <summary>
        /// 所有单元格均有外框线
        /// </summary>
        FullBorder,
    }

    public enum ChatViews
    {
        Cell,
        TabPage,
    }
    public enum Highlight
    {
        /// <summary>
        /// Elliptical环亮
        /// </summary>
        Elliptical,
        /// <summary>
        /// Diffuse漫射
        /// </summary>
        Diffuse,
    }
}
