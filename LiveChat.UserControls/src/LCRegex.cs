namespace LiveChat.UserControls
{
    /// <summary>
    /// 输入检查用的正则表达式
    /// </summary>
    public static class LCRegex
    {
        /// <summary>
        /// IPv4 地址
        /// </summary>
        public const string IPOnly = @"^((25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)\.){3}(25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)$";
        /// <summary>
        /// 主机名或域名
        /// </summary>
        public const string DomainOnly = @"^[a-zA-Z0-9]([a-zA-Z0-9\-]*[a-zA-Z0-9])?(\.[a-zA-Z0-9]([a-zA-Z0-9\-]*[a-zA-Z0-9])?)*$";
        /// <summary>
        /// 常规字符串: 字母、数字、汉字、空格、下划线、减号
        /// </summary>
        public const string ConventionalString = @"^[a-zA-Z0-9\u4e00-\u9fa5 _\-]+$";
        /// <summary>
        /// 用户名: 常规字符串再加点号
        /// </summary>
        public const string UserName = @"^[a-zA-Z0-9\u4e00-\u9fa5 _\-\.]+$";
        /// <summary>
        /// 电子邮件地址
        /// </summary>
        public const string EmailOnly = @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$";
        /// <summary>
        /// 关键字: 字母、数字、汉字, 以空格、逗号、分号分隔
        /// </summary>
        public const string KeywordOnly = @"^[a-zA-Z0-9\u4e00-\u9fa5 ,;_\-]+$";
    }
}
