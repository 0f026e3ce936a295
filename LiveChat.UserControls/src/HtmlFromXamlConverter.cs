using System;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace LiveChat.UserControls
{
    /// <summary>
    /// 把标记文本(XAML或HTML片段)转换为纯文字
    /// </summary>
    public static class HtmlFromXamlConverter
    {
        private static readonly Regex Tag = new Regex(@"<(/?)([a-zA-Z][\w:\.]*)[^>]*?(/?)>|<!--.*?-->", RegexOptions.Singleline);

        /// <summary>
        /// 取出标记中的文字: 换行标签和段落结束转为换行, 其他标签去掉, 实体还原
        /// </summary>
        /// <param name="xaml">标记文本</param>
        /// <returns>文字</returns>
        public static string ConvertXamlToString(string xaml)
        {
            if (string.IsNullOrEmpty(xaml))
            {
                return "";
            }
            StringBuilder text = new StringBuilder();
            int position = 0;
            foreach (Match m in Tag.Matches(xaml))
            {
                text.Append(WebUtility.HtmlDecode(xaml.Substring(position, m.Index - position)));
                position = m.Index + m.Length;
                string name = m.Groups[2].Value.ToLower();
                bool closing = m.Groups[1].Value == "/";
                if (name == "br" || name == "linebreak"
                    || (closing && (name == "p" || name == "div" || name == "paragraph" || name == "li" || name == "tr")))
                {
                    text.Append("\n");
                }
            }
            text.Append(WebUtility.HtmlDecode(xaml.Substring(position)));
            return text.ToString();
        }
    }
}
