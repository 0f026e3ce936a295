using System;
using System.Text.RegularExpressions;

namespace LiveChat.UserControls
{
    /// <summary>
    /// 聊天消息转换, 供RichTextBox显示前使用
    /// </summary>
    public static class MessageConverter
    {
        /// <summary>
        /// 转换消息中的特殊字符: 标签里的属性引号(如img里面的src)替换成', 标签外的文字不变
        /// </summary>
        /// <param name="message">聊天消息(HTML)</param>
        /// <returns>转换后的消息</returns>
        public static string TransferMessageForRTB(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return "";
            }
            return Regex.Replace(message, @"<[a-zA-Z][^>]*>", delegate(Match m)
            {
                return m.Value.Replace("\"", "'");
            });
        }
    }
}
